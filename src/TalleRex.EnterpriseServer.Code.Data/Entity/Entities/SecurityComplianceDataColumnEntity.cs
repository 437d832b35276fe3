/*
 * Defines a compliance data column: a named attribute with descriptions and an active flag. Its
 * current value for each item and its change history live in two child tables. Each child row
 * links back through its Column navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SecurityComplianceDataColumn")]
public class SecurityComplianceDataColumnEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    [StringLength(512)]
    public string? ShortDescription { get; set; }

    public string? LongDescription { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? UpdatedDate { get; set; }

    /// <summary>
    /// Required makes the column NOT NULL even though the property type is bool?, so a null
    /// IsActive cannot be stored.
    /// </summary>
    [Required]
    public bool? IsActive { get; set; }

    /// <summary>
    /// Both collections start as empty lists. Code can add children to a new column entity without
    /// first checking for null.
    /// </summary>
    [InverseProperty("Column")]
    public virtual ICollection<SecurityComplianceDataColumnValueEntity> SecurityComplianceDataColumnValue { get; set; } = new List<SecurityComplianceDataColumnValueEntity>();

    [InverseProperty("Column")]
    public virtual ICollection<SecurityComplianceDataColumnValueHistoryEntity> SecurityComplianceDataColumnValueHistory { get; set; } = new List<SecurityComplianceDataColumnValueHistoryEntity>();
}
