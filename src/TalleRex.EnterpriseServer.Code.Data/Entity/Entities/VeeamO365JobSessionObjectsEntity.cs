/*
 * Maps one object processed in a job session; each row belongs to one session and may link to a
 * tracked VeeamO365ObjectsEntity, while keeping its own copy of the object's name, type and Veeam
 * identifier.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VeeamO365JobSessionObjects")]
public class VeeamO365JobSessionObjectsEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// Nullable, so a session object can be stored without a matching VeeamO365Objects row, and
    /// Object is then null.
    /// </summary>
    public int? ObjectId { get; set; }

    public int SessionId { get; set; }

    public int Status { get; set; }

    public int ObjectType { get; set; }

    [StringLength(512)]
    public string ObjectName { get; set; } = null!;

    /// <summary>
    /// Same 2048 length as VeeamO365ObjectsEntity.VeeamId, so a value copied from there fits.
    /// </summary>
    [StringLength(2048)]
    public string VeeamObjectId { get; set; } = null!;

    [ForeignKey("ObjectId")]
    [InverseProperty("VeeamO365JobSessionObjects")]
    public virtual VeeamO365ObjectsEntity? Object { get; set; }

    [ForeignKey("SessionId")]
    [InverseProperty("VeeamO365JobSessionObjects")]
    public virtual VeeamO365JobSessionsEntity Session { get; set; } = null!;
}
