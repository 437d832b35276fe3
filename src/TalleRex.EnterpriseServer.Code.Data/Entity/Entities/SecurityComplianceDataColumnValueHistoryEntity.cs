/*
 * Records one change to an item's data column value as an old and new value with a creation time.
 * No unique index is declared, so any number of rows can exist for each item and column pair.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SecurityComplianceDataColumnValueHistory")]
public class SecurityComplianceDataColumnValueHistoryEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int ColumnId { get; set; }

    /// <summary>
    /// Both values are nullable, so a row can record a value being set from nothing or cleared to
    /// nothing.
    /// </summary>
    public string? NewValue { get; set; }

    public string? OldValue { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [ForeignKey("ColumnId")]
    [InverseProperty("SecurityComplianceDataColumnValueHistory")]
    public virtual SecurityComplianceDataColumnEntity Column { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("SecurityComplianceDataColumnValueHistory")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
