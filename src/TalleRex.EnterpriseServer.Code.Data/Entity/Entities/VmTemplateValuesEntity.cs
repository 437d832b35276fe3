/*
 * Stores one value per template and key. The composite primary key (TemplateId, KeyId) allows at
 * most one row for each pair, and TemplateId also links the row to its VmTemplatesEntity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("TemplateId", "KeyId")]
[Table("VmTemplateValues")]
public class VmTemplateValuesEntity
{
    [Key]
    public int TemplateId { get; set; }

    [Key]
    public int KeyId { get; set; }

    public string? Value { get; set; }

    public bool? AllowUserControl { get; set; }

    [ForeignKey("TemplateId")]
    [InverseProperty("VmTemplateValues")]
    public virtual VmTemplatesEntity Template { get; set; } = null!;
}
