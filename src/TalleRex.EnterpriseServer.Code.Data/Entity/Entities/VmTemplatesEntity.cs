/*
 * Maps a VM template with a required name and optional template identifiers. It belongs to one
 * ServicesEntity and may be tied to a hosting add-on plan. Its per-key settings live in
 * VmTemplateValuesEntity rows, which join back through TemplateId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VmTemplates")]
public class VmTemplatesEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(255)]
    public string Name { get; set; } = null!;

    [StringLength(128)]
    public string? ScvmmTemplaetId { get; set; }

    [StringLength(128)]
    public string? FileTemplateName { get; set; }

    /// <summary>
    /// Nullable, so a template need not belong to a hosting add-on, and HostingAddon is then null.
    /// </summary>
    public int? HostingAddonId { get; set; }

    public int ServiceId { get; set; }

    [ForeignKey("HostingAddonId")]
    [InverseProperty("VmTemplates")]
    public virtual HostingPlansEntity? HostingAddon { get; set; }

    [ForeignKey("ServiceId")]
    [InverseProperty("VmTemplates")]
    public virtual ServicesEntity Service { get; set; } = null!;

    [InverseProperty("Template")]
    public virtual ICollection<VmTemplateValuesEntity> VmTemplateValues { get; set; } = new List<VmTemplateValuesEntity>();
}
