/*
 * Maps the DeviceLocalGroup table: one row per local group reported for a device, keyed by a Guid
 * and tied to its device through DeviceId, with a list of member-of rows for the group.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceLocalGroup")]
[Index("DeviceId", Name = "DeviceLocalGroup_DeviceId")]
public class DeviceLocalGroupEntity
{
    /// <summary>
    /// A Guid key that EF Core fills with a new value on add when it is left empty.
    /// </summary>
    [Key]
    public Guid Id { get; set; }

    public int DeviceId { get; set; }

    [StringLength(512)]
    public string Name { get; set; }

    [StringLength(512)]
    public string Caption { get; set; }

    [StringLength(512)]
    public string Description { get; set; }

    [StringLength(512)]
    public string Domain { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? InstallDate { get; set; }

    [StringLength(512)]
    public string SID { get; set; }

    [StringLength(1024)]
    public string Status { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime LastUpdate { get; set; }

    [ForeignKey("DeviceId")]
    [InverseProperty("DeviceLocalGroup")]
    public virtual DeviceEntity Device { get; set; }

    /// <summary>
    /// The private setter keeps callers from replacing the list, though they can still add or
    /// remove items; with no InverseProperty, EF Core pairs it by convention.
    /// </summary>
    public virtual ICollection<DeviceLocalUserMemberOfEntity> DeviceLocalUserGroups { get; private set; } = new List<DeviceLocalUserMemberOfEntity>();
}
