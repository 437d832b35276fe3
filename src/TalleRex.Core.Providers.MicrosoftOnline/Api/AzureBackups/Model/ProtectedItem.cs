/*
 * Deserialization model for a list of protected backup items. Each item pairs the common id, name
 * and type fields with these properties, and an optional ExtendedInfo object holds recovery-point
 * counts and storage figures. Nullable members stay null when their JSON key is missing or null.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class ProtectedItemsResponse : ResponseBase<ProtectedItem[]>;
public class ProtectedItem : EntityBase<ProtectedItemProperties>;

public class ProtectedItemProperties
{
    [JsonProperty("friendlyName")] public string? FriendlyName { get; set; }
    [JsonProperty("computerName")] public string? ComputerName { get; set; }
    [JsonProperty("virtualMachineId")] public string? VirtualMachineId { get; set; }
    [JsonProperty("protectionStatus")] public string? ProtectionStatus { get; set; }
    [JsonProperty("protectionState")] public string? ProtectionState { get; set; }
    [JsonProperty("healthStatus")] public string? HealthStatus { get; set; }
    [JsonProperty("lastBackupStatus")] public string? LastBackupStatus { get; set; }
    [JsonProperty("lastBackupTime")] public DateTime? LastBackupTime { get; set; }
    [JsonProperty("protectedItemDataId")] public string? ProtectedItemDataId { get; set; }
    [JsonProperty("protectedItemType")] public string? ProtectedItemType { get; set; }
    /// <summary>
    /// Newtonsoft falls back to case-insensitive name matching, so this attribute also binds a
    /// camel-cased "backupManagementType" key.
    /// </summary>
    [JsonProperty("BackupManagementType")] public string? BackupManagementType { get; set; }
    [JsonProperty("workloadType")] public string? WorkloadType { get; set; }
    [JsonProperty("containerName")] public string? ContainerName { get; set; }
    [JsonProperty("sourceResourceId")] public string? SourceResourceId { get; set; }
    [JsonProperty("policyId")] public string? PolicyId { get; set; }
    [JsonProperty("lastRecoveryPoint")] public string? LastRecoveryPoint { get; set; }
    [JsonProperty("extendedInfo")] public ProtectedItemExtendedInfo? ExtendedInfo { get; set; }
    /// <summary>
    /// These two flags are non-nullable, so a missing key leaves them false instead of null.
    /// </summary>
    [JsonProperty("isScheduledForDeferredDelete")] public bool IsScheduledForDeferredDelete { get; set; }
    [JsonProperty("isArchiveEnabled")] public bool IsArchiveEnabled { get; set; }
}

public class ProtectedItemExtendedInfo
{
    [JsonProperty("lastRefreshedAt")] public DateTime? LastRefreshedAt { get; set; }
    [JsonProperty("oldestRecoveryPoint")] public DateTime? OldestRecoveryPoint { get; set; }
    [JsonProperty("recoveryPointCount")] public int? RecoveryPointCount { get; set; }
    [JsonProperty("onPremiseOldestRecoveryPoint")] public DateTime? OnPremiseOldestRecoveryPoint { get; set; }
    [JsonProperty("onPremiseLatestRecoveryPoint")] public DateTime? OnPremiseLatestRecoveryPoint { get; set; }
    [JsonProperty("onPremiseRecoveryPointCount")] public int? OnPremiseRecoveryPointCount { get; set; }
    /// <summary>
    /// The byte counts use long because disk sizes can exceed the int range.
    /// </summary>
    [JsonProperty("diskStorageUsedInBytes")] public long? DiskStorageUsedInBytes { get; set; }
    [JsonProperty("totalDiskStorageSizeInBytes")] public long? TotalDiskStorageSizeInBytes { get; set; }
}
