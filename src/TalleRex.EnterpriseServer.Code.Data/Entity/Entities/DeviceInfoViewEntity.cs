/*
 * A keyless, read-only shape named DeviceInfoView that pairs the device columns of DeviceEntity,
 * ID through DisableIpBasedLocation, with the Info text of DeviceInfoEntity. This lets a single
 * query return both without navigations. It stops before the primary user and cloud update
 * readiness columns that DeviceEntity also has. Being keyless, its rows are not tracked, so
 * changes made to them are never saved.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceInfoView")]
[Keyless]
public class DeviceInfoViewEntity
{
    public int ID { get; set; }

    public Guid Guid { get; set; }

    [StringLength(500)]
    public string Name { get; set; }

    [StringLength(500)]
    public string FriendlyName { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime LastHeartbeat { get; set; }

    public bool Deleted { get; set; }

    public string ApiKey { get; set; }

    public bool? IsRemoteAd { get; set; }

    public string Settings { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastBackupSyncDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? VeeamLicenseExpirationDate { get; set; }

    public int? ItemID { get; set; }

    [StringLength(255)]
    public string IoTName { get; set; }

    public int? OrganizationLocationId { get; set; }

    public int DeviceType { get; set; }

    public int? SettingId { get; set; }

    public bool UpdateInProcess { get; set; }

    public int IntuneCompliantStatus { get; set; }

    public bool ExcludeFromIntuneCompliance { get; set; }

    [StringLength(1024)]
    public string ExclusionReason { get; set; }

    public int? ExclusionReasonUpdatedBy { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ExclusionReasonUpdatedOn { get; set; }

    public int? IpGeolocationDataId { get; set; }

    public int HeartbeatCommandFlag { get; set; }

    public int? AssetId { get; set; }

    public int AzureAdMigrationStatus { get; set; }

    public string AzureAdMigrationStatusDescription { get; set; }

    public bool DisableIpBasedLocation { get; set; }

    /// <summary>
    /// The only column not on DeviceEntity; it matches the unbounded Info column of
    /// DeviceInfoEntity.
    /// </summary>
    public string Info { get; set; }
}
