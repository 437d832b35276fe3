/*
 * Entity Framework Core entity for one local user account reported by a device, stored in the
 * DeviceLocalUser table. Each row belongs to one device through DeviceId, which is indexed so a
 * device's users can be loaded without a table scan. The user's group memberships hang off it as a
 * collection of DeviceLocalUserMemberOfEntity rows.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceLocalUser")]
[Index("DeviceId", Name = "DeviceLocalUser_DeviceId")]
public class DeviceLocalUserEntity
{
    [Key]
    public Guid Id { get; set; }

    public int DeviceId { get; set; }

    [StringLength(512)]
    public string Name { get; set; }

    public int AccountType { get; set; }

    [StringLength(512)]
    public string Caption { get; set; }

    [StringLength(512)]
    public string Description { get; set; }

    public bool Disabled { get; set; }

    [StringLength(512)]
    public string Domain { get; set; }

    [StringLength(512)]
    public string FullName { get; set; }

    /// <summary>
    /// Mapped to SQL Server datetime rather than datetime2, so values before 1753 cannot be stored
    /// and precision is about 3.33 ms.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? InstallDate { get; set; }

    public bool Lockout { get; set; }

    public bool PasswordChangeable { get; set; }

    public bool PasswordExpires { get; set; }

    public bool PasswordRequired { get; set; }

    public bool PasswordExpired { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastLogin { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastPasswordSet { get; set; }

    [StringLength(512)]
    public string SID { get; set; }

    [StringLength(1024)]
    public string Status { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime LastUpdate { get; set; }

    /// <summary>
    /// Required makes the column non-nullable even though the property type is bool?, so a null
    /// value cannot be saved.
    /// </summary>
    [Required]
    public bool? LocalAccount { get; set; }

    public bool Loaded { get; set; }

    public int OrgAccountType { get; set; }

    /// <summary>
    /// DeviceId is the foreign key; DeviceEntity exposes the matching collection as
    /// DeviceLocalUser.
    /// </summary>
    [ForeignKey("DeviceId")]
    [InverseProperty("DeviceLocalUser")]
    public virtual DeviceEntity Device { get; set; }

    /// <summary>
    /// Starts as an empty list, so a new instance can take members without a null check. The
    /// private setter stops outside code from swapping in another collection.
    /// </summary>
    public virtual ICollection<DeviceLocalUserMemberOfEntity> DeviceLocalUserGroups { get; private set; } = new List<DeviceLocalUserMemberOfEntity>();
}
