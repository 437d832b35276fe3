/*
 * Maps a backup job known to a device. A job belongs to one DeviceEntity and is the parent of both
 * its sessions and the objects it protects, so it ties the device, its run history and its
 * protected items together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VeeamO365Jobs")]
public class VeeamO365JobsEntity
{
    [Key]
    public int Id { get; set; }

    public int DeviceId { get; set; }

    public Guid VeeamId { get; set; }

    [StringLength(512)]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Nullable, so a job row may have no DeltedAt value; VeeamO365ObjectsEntity has the same
    /// column.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? DeltedAt { get; set; }

    [ForeignKey("DeviceId")]
    [InverseProperty("VeeamO365Jobs")]
    public virtual DeviceEntity Device { get; set; } = null!;

    [InverseProperty("Job")]
    public virtual ICollection<VeeamO365JobSessionsEntity> VeeamO365JobSessions { get; set; } = new List<VeeamO365JobSessionsEntity>();

    [InverseProperty("Job")]
    public virtual ICollection<VeeamO365ObjectsEntity> VeeamO365Objects { get; set; } = new List<VeeamO365ObjectsEntity>();
}
