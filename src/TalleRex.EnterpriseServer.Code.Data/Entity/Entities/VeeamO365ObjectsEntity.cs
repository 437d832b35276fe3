/*
 * Maps an object protected by a backup job. It is identified by a string VeeamId of up to 2048
 * characters, not the Guid used on jobs and sessions. Each object belongs to one job and collects
 * the session-object rows that reference it through their optional ObjectId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VeeamO365Objects")]
public class VeeamO365ObjectsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(2048)]
    public string VeeamId { get; set; } = null!;

    public int Type { get; set; }

    [StringLength(512)]
    public string? Name { get; set; }

    public int JobId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DeltedAt { get; set; }

    /// <summary>
    /// IsArchived is a required bool and DeltedAt is a nullable time, so the two are stored
    /// independently of each other.
    /// </summary>
    public bool IsArchived { get; set; }

    [ForeignKey("JobId")]
    [InverseProperty("VeeamO365Objects")]
    public virtual VeeamO365JobsEntity Job { get; set; } = null!;

    [InverseProperty("Object")]
    public virtual ICollection<VeeamO365JobSessionObjectsEntity> VeeamO365JobSessionObjects { get; set; } = new List<VeeamO365JobSessionObjectsEntity>();
}
