/*
 * Keyless Entity Framework Core mapping of DeviceView, a read-only, untracked projection of device
 * data: identity, heartbeat, settings, backup and license dates, type and online state. Unbounded
 * strings such as Info, ApiKey and Settings map to nvarchar(max).
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("DeviceView")]
public class DeviceViewEntity
{
    public int ID { get; set; }

    public Guid Guid { get; set; }

    [StringLength(500)]
    public string Name { get; set; }

    /// <summary>
    /// Non-nullable, so every row in the view carries a heartbeat time.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime LastHeartbeat { get; set; }

    public string Info { get; set; }

    public bool Deleted { get; set; }

    public string ApiKey { get; set; }

    public bool? IsRemoteAd { get; set; }

    public string Settings { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastBackupSyncDate { get; set; }

    public int? ItemID { get; set; }

    [StringLength(255)]
    public string IoTName { get; set; }

    public int? OrganizationLocationId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? VeeamLicenseExpirationDate { get; set; }

    [StringLength(500)]
    public string FriendlyName { get; set; }

    /// <summary>
    /// Plain int with no enum mapping here, so its values are not checked by this type.
    /// </summary>
    public int DeviceType { get; set; }

    public int? SettingId { get; set; }

    public bool UpdateInProcess { get; set; }

    /// <summary>
    /// Nullable, so null is a separate case from false.
    /// </summary>
    public bool? IsOnline { get; set; }
}
