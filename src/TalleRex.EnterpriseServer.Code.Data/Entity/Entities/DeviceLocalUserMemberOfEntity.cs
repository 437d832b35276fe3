/*
 * Entity Framework Core entity linking a user to a group on one device, holding each side's SID
 * and name alongside the device key. Rows are indexed by DeviceId so a device's memberships load
 * together.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceLocalUserMemberOf")]
[Index("DeviceId", Name = "DeviceLocalUserMemberOf_DeviceId")]
public class DeviceLocalUserMemberOfEntity
{
    [Key]
    public Guid Id { get; set; }

    public int DeviceId { get; set; }

    [StringLength(512)]
    public string UserSID { get; set; }

    [StringLength(512)]
    public string UserName { get; set; }

    [StringLength(512)]
    public string GroupSID { get; set; }

    [StringLength(512)]
    public string GroupName { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime LastUpdate { get; set; }

    /// <summary>
    /// DeviceId is the foreign key to DeviceEntity, whose inverse collection is
    /// DeviceLocalUserMemberOf.
    /// </summary>
    [ForeignKey("DeviceId")]
    [InverseProperty("DeviceLocalUserMemberOf")]
    public virtual DeviceEntity Device { get; set; }

    /// <summary>
    /// No foreign key attribute is set on this navigation or DeviceLocalGroup, so the columns that
    /// join them are not fixed by this class.
    /// </summary>
    public virtual DeviceLocalUserEntity DeviceLocalUser { get; set; }

    public virtual DeviceLocalGroupEntity DeviceLocalGroup { get; set; }
}
