/*
 * Maps one run of a backup job. The session belongs to a single VeeamO365JobsEntity through JobId
 * and owns its log entries and processed objects, which point back at it through their SessionId.
 * Status is stored as a plain int.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VeeamO365JobSessions")]
public class VeeamO365JobSessionsEntity
{
    [Key]
    public int Id { get; set; }

    public Guid VeeamId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? StartDateUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? EndDateUtc { get; set; }

    public int Status { get; set; }

    public int JobId { get; set; }

    [ForeignKey("JobId")]
    [InverseProperty("VeeamO365JobSessions")]
    public virtual VeeamO365JobsEntity Job { get; set; } = null!;

    /// <summary>
    /// Both collections start as empty lists, so children can be added to a newly constructed
    /// session before it is saved, and the navigations are not null on a fresh instance.
    /// </summary>
    [InverseProperty("Session")]
    public virtual ICollection<VeeamO365JobSessionLogsEntity> VeeamO365JobSessionLogs { get; set; } = new List<VeeamO365JobSessionLogsEntity>();

    [InverseProperty("Session")]
    public virtual ICollection<VeeamO365JobSessionObjectsEntity> VeeamO365JobSessionObjects { get; set; } = new List<VeeamO365JobSessionObjectsEntity>();
}
