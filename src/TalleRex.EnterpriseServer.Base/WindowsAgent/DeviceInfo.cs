using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// A device seen by the Windows agent or the cloud: identity, owner, health and the features enabled for it.
/// </summary>
public class DeviceInfo
{
    public string Info { get; set; }
    public int ID { get; set; }
    public string Name { get; set; }
    public Guid Guid { get; set; }
    public int ItemID { get; set; }
    public int PackageId { get; set; }
    public int SettingId { get; set; }
    public DeviceType DeviceType { get; set; }
    public DateTime LastHeartbeat { get; set; }
    public string IoTName { get; set; }
    public bool IoTEnabled { get; set; }
    public bool IsJoinedToIntune { get; set; }
    public bool ExcludeFromIntuneCompliance { get; set; }
    public string ExclusionReason { get; set; }
    public int? OrganizationLocationId { get; set; }
    public bool DisableIpBasedLocation { get; set; }
    public bool IsRemoteAd { get; set; }
    public string SettingName { get; set; }
    public bool Deleted { get; set; }
    public string AgentVersion { get; set; }
    public string[] UnsignedDrivers { get; set; }
    public decimal[] Location { get; set; }
    public int SoftwareInstallationStatus { get; set; }
    public bool GeolocationMapEnabled { get; set; }
    public bool ScreenConnectIntegration { get; set; }
    public bool WarrantyInfoEnabled { get; set; }
    public bool TelemetryEnabled { get; set; }
    public bool GeolocationEnabled { get; set; }
    public bool GeolocationApiEnabled { get; set; }
    public bool IntuneDeviceOwnershipEnabled { get; set; }
    public bool DeviceBackupReportEnabled { get; set; }
    public int PackageUserId { get; set; }
    public TimeSpan UpTime { get; set; }
    public string PendingReboot { get; set; }
    public string WindowsAutopilotState { get; set; }
    public int[] NotificationGroupIds { get; set; }
    public int? AssetId { get; set; }
    public string AssetName { get; set; }
    public string AzureAdMigrationStatusDescription { get; set; }
    public int DexScoreOverall { get; set; }
    public string PrimaryUserPrincipalName { get; set; }
    public DateTime CloudUpdateReadinessEvaluatedUtc { get; set; }
    public DateTime IntuneLastSyncUtc { get; set; }
    public bool UpdateRingAssigned { get; set; }
    public bool AutopatchGroupConfigured { get; set; }
    public string UserName { get; set; }
    public string FriendlyName { get; set; }
    public string CurrentUser { get; set; }
    public string OperatingSystem { get; set; }
    public string AntivirusStatus { get; set; }
    public bool ScreenConnectIntegrationEnabled { get; set; }
    public string ScreenConnectId { get; set; }
    public bool AzureAdJoined { get; set; }
    public bool AdSyncEnabled { get; set; }
    public bool VeeamEnabled { get; set; }
    public bool VeeamLastConnectResult { get; set; }
    public string VeeamLastConnectMessage { get; set; }
    public bool DeviceUserIsAzureAd { get; set; }
    public string OrganizationLocationName { get; set; }
    public string CloudUpdateTransitionError { get; set; }
    public DeviceLoadedUserInfo[] LoadedUsers { get; set; }
    public AzureAdMigrationStatus AzureAdMigrationStatus { get; set; }
    public ApplicationInfo[] Applications { get; set; }
    /// <summary>The agent reports an update install running (the portal trusts it for 6 hours after the last heartbeat).</summary>
    public bool UpdateInProcess { get; set; }
    public CloudUpdateReadiness CloudUpdateReadiness { get; set; }
    /// <summary>The device's OS version is within its servicing SLA (as last evaluated).</summary>
    public bool IsOperationSystemMeetSla { get; set; }
}
