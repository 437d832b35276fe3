/*
 * Describes a flat, read-only result shape named DeviceFull. It combines the device columns of
 * DeviceEntity with the agent and update columns found on DeviceInfoEntity and the user columns of
 * DeviceItemViewEntity. Because it is keyless, EF Core can query it but will not track, insert,
 * update or delete its rows. It also does no identity resolution, so two result rows with the same
 * ID come back as separate objects. Each property must match a column name returned by the mapped
 * object.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Some columns are not part of this shape: PrimaryUserObjectId and PrimaryUserSyncedUtc from the
/// device table, and the serial number and hardware identifiers from the info table. Code needing
/// them must read DeviceEntity or DeviceInfoEntity.
/// </summary>
[Table("DeviceFull")]
[Keyless]
public class DeviceFullEntity
{
    /// <summary>
    /// Not a key despite the name, so nothing here enforces that it is unique.
    /// </summary>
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
    /// From here through UserItemID the columns mirror DeviceItemViewEntity, and from AgentVersion
    /// onward most mirror DeviceInfoEntity.
    /// </summary>
    public int? DeviceUserId { get; set; }

    public string DeviceUser { get; set; }

    public int? CurrentUserId { get; set; }

    public string CurrentUser { get; set; }

    public int? UserItemID { get; set; }

    [StringLength(64)]
    public string AgentVersion { get; set; }

    public int? LowestDiskFreeSpace { get; set; }

    public bool IsFirewallOptimal { get; set; }

    public bool IsAntivirusOptimal { get; set; }

    public bool IsOperationSystemMeetSla { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CriticalUpdatesEarliestDate { get; set; }

    public bool? HasOptionalUpdate { get; set; }

    public bool HasFailedUpdates { get; set; }

    public bool HasWuHealthError { get; set; }

    public bool RebootPending { get; set; }

    public bool AzureAdJoined { get; set; }

    [StringLength(128)]
    public string ExternalIp { get; set; }

    [StringLength(128)]
    public string ExternalIpV6 { get; set; }

    [StringLength(128)]
    public string OsCaption { get; set; }

    [StringLength(128)]
    public string OsBuildNumber { get; set; }

    [StringLength(128)]
    public string ScreenConnectId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DateOfLastWindowsUpdate { get; set; }

    public byte? DexBand { get; set; }

    public int? DexScoreOverall { get; set; }

    public int? DexReasons { get; set; }

    public short? TopIssueFactor { get; set; }

    [StringLength(500)]
    public string TopIssueText { get; set; }

    public byte? DexRollupIssue { get; set; }

    [StringLength(255)]
    public string PrimaryUserPrincipalName { get; set; }

    public int CloudUpdateReadiness { get; set; }

    public int CloudUpdateReadinessReasons { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CloudUpdateReadinessEvaluatedUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? IntuneLastSyncUtc { get; set; }

    public int? ActualCloudUpdateMode { get; set; }

    public int? CloudUpdateTransitionStatus { get; set; }

    /// <summary>
    /// No length limit here, while DeviceInfoEntity caps the same name at 1000 characters.
    /// </summary>
    public string CloudUpdateTransitionError { get; set; }

    public byte? ConnectionType { get; set; }
}
