/*
 * Holds the current value of one data column for one item, with creation and last-update times.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The unique index on ItemId and ColumnId allows at most one row for each item and column pair.
/// Inserting a second row for the same pair fails at the database.
/// </summary>
[Table("SecurityComplianceDataColumnValue")]
[Index("ItemId", "ColumnId", Name = "UQ_SecurityComplianceDataColumnValue", IsUnique = true)]
public class SecurityComplianceDataColumnValueEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int ColumnId { get; set; }

    /// <summary>
    /// Value is nullable, so a row can exist for a pair without holding any value.
    /// </summary>
    public string? Value { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? UpdatedDate { get; set; }

    [ForeignKey("ColumnId")]
    [InverseProperty("SecurityComplianceDataColumnValue")]
    public virtual SecurityComplianceDataColumnEntity Column { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("SecurityComplianceDataColumnValue")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
