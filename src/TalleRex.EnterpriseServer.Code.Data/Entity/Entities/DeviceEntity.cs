/*
 * Maps the Device table for Entity Framework Core: one row per device holding its identity,
 * heartbeat time, agent settings, compliance exclusion, migration and update-readiness values. It
 * also has navigations to the many tables that refer to a device. Scalar columns such as AssetId,
 * SettingId and ItemID hold the foreign keys, and the matching navigations name them through
 * ForeignKey, while InverseProperty pairs each navigation with its property on the other entity.
 * Collection navigations start as empty lists, so code can add related rows to a new device
 * without a null check.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The Guid and Deleted indexes are non-unique and serve lookups, while the composite index makes
/// the pair (Guid, ItemID) unique. The same Guid may therefore appear on several rows only with
/// different ItemID values, and saving a duplicate pair fails at the database.
/// </summary>
[Table("Device")]
[Index("Guid", Name = "IDX_Device_Guid")]
[Index("Deleted", Name = "IX_Device_Deleted")]
[Index("Guid", "ItemID", Name = "UQ_Device_Guid_ItemID", IsUnique = true)]
public class DeviceEntity
{
    [Key]
    public int ID { get; set; }

    public Guid Guid { get; set; }

    /// <summary>
    /// StringLength sets the column's maximum length in the model and is checked by DataAnnotations
    /// validation; strings here without it, such as ApiKey and Settings, get the provider's default
    /// unbounded text type.
    /// </summary>
    [StringLength(500)]
    public string Name { get; set; }

    [StringLength(500)]
    public string FriendlyName { get; set; }

    /// <summary>
    /// The datetime column type overrides the provider's default mapping for DateTime, so stored
    /// precision and range follow that database type; the same holds for every date column marked
    /// this way.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime LastHeartbeat { get; set; }

    /// <summary>
    /// Only a column: nothing in this class hides rows where it is true, so queries must filter on
    /// it themselves, which its index supports.
    /// </summary>
    public bool Deleted { get; set; }

    public string ApiKey { get; set; }

    public bool? IsRemoteAd { get; set; }

    public string Settings { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastBackupSyncDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? VeeamLicenseExpirationDate { get; set; }

    /// <summary>
    /// Nullable, so a device may have no service item; it is both half of the unique index and the
    /// foreign key for ServiceItem.
    /// </summary>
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

    public Guid? PrimaryUserObjectId { get; set; }

    [StringLength(255)]
    public string PrimaryUserPrincipalName { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? PrimaryUserSyncedUtc { get; set; }

    public int CloudUpdateReadiness { get; set; }

    public int CloudUpdateReadinessReasons { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CloudUpdateReadinessEvaluatedUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? IntuneLastSyncUtc { get; set; }

    /// <summary>
    /// Optional reference through the nullable AssetId; when AssetId is null this navigation stays
    /// null.
    /// </summary>
    [ForeignKey("AssetId")]
    [InverseProperty("Device")]
    public virtual AssetManagerAssetsEntity Asset { get; set; }

    [InverseProperty("Device")]
    public virtual ICollection<AzureDefenderMachineEntity> AzureDefenderMachine { get; set; } = new List<AzureDefenderMachineEntity>();

    [InverseProperty("Device")]
    public virtual DeviceActiveUsersEntity DeviceActiveUsers { get; set; }

    [InverseProperty("Device")]
    public virtual DeviceConnectionAlertStateEntity DeviceConnectionAlertState { get; set; }

    [InverseProperty("Device")]
    public virtual ICollection<DeviceActiveUsersHistoryEntity> DeviceActiveUsersHistory { get; set; } = new List<DeviceActiveUsersHistoryEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceAzureAdMigrationLogEntity> DeviceAzureAdMigrationLog { get; set; } = new List<DeviceAzureAdMigrationLogEntity>();

    /// <summary>
    /// Paired with IdNavigation on DeviceInfoEntity, whose key Id is also its foreign key to this
    /// entity, making this a one-to-one link that shares the primary key value.
    /// </summary>
    [InverseProperty("IdNavigation")]
    public virtual DeviceInfoEntity DeviceInfo { get; set; }

    [InverseProperty("Device")]
    public virtual ICollection<DeviceBackupJobEntity> DeviceBackupJob { get; set; } = new List<DeviceBackupJobEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceBackupJobSessionEntity> DeviceBackupJobSession { get; set; } = new List<DeviceBackupJobSessionEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceBackupObjectEntity> DeviceBackupObject { get; set; } = new List<DeviceBackupObjectEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceBackupObjectHistoryEntity> DeviceBackupObjectHistory { get; set; } = new List<DeviceBackupObjectHistoryEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceBackupReportObjectEntity> DeviceBackupReportObject { get; set; } = new List<DeviceBackupReportObjectEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceBackupRestorePointEntity> DeviceBackupRestorePoint { get; set; } = new List<DeviceBackupRestorePointEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceBackupStorageEntity> DeviceBackupStorage { get; set; } = new List<DeviceBackupStorageEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceLocalGroupEntity> DeviceLocalGroup { get; set; } = new List<DeviceLocalGroupEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceLocalUserEntity> DeviceLocalUser { get; set; } = new List<DeviceLocalUserEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceLocalUserMemberOfEntity> DeviceLocalUserMemberOf { get; set; } = new List<DeviceLocalUserMemberOfEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceRemoteAccessUsersEntity> DeviceRemoteAccessUsers { get; set; } = new List<DeviceRemoteAccessUsersEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<DeviceUsersEntity> DeviceUsers { get; set; } = new List<DeviceUsersEntity>();

    [ForeignKey("SettingId")]
    [InverseProperty("Device")]
    public virtual WinAgentSettingsEntity Setting { get; set; }

    [InverseProperty("Device")]
    public virtual ICollection<RemoteAdUsersEntity> RemoteAdUsers { get; set; } = new List<RemoteAdUsersEntity>();

    /// <summary>
    /// Paired with CreationDevice rather than Device on the other entity, so it lists the rows that
    /// name this device in that property.
    /// </summary>
    [InverseProperty("CreationDevice")]
    public virtual ICollection<ScreenConnectHelpersEntity> ScreenConnectHelpers { get; set; } = new List<ScreenConnectHelpersEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<VeeamO365JobsEntity> VeeamO365Jobs { get; set; } = new List<VeeamO365JobsEntity>();

    [InverseProperty("Device")]
    public virtual ICollection<VeeamO365ReportsEntity> VeeamO365Reports { get; set; } = new List<VeeamO365ReportsEntity>();

    /// <summary>
    /// The only navigation without InverseProperty or virtual, so EF Core pairs it by convention
    /// and lazy-loading proxies, if enabled, cannot load it; it must be included or loaded
    /// explicitly.
    /// </summary>
    [ForeignKey("ItemID")]
    public ServiceItemsEntity ServiceItem { get; set; }

    /// <summary>
    /// On a collection navigation, ForeignKey names the property on the related entity, so
    /// ApplicationsEntity rows point back here through their DeviceId; NotificationGroup below
    /// works the same way.
    /// </summary>
    [ForeignKey("DeviceId")]
    [InverseProperty("Device")]
    public virtual ICollection<ApplicationsEntity> Application { get; set; } = new List<ApplicationsEntity>();

    [ForeignKey("DeviceId")]
    [InverseProperty("Device")]
    public virtual ICollection<NotificationGroupsEntity> NotificationGroup { get; set; } = new List<NotificationGroupsEntity>();
}
