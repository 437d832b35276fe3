/*
 * Carries the device detail view's data to the portal: identity and package ids, agent and
 * heartbeat data, Intune, location, DEX and cloud update fields, and many values held as plain
 * strings. GetCloudUpdateStatus folds the cloud update fields into one CloudUpdateStatusUi.
 * Intended and effective mode, readiness, its reasons, Intune sync time and primary UPN are copied
 * straight from properties here. Actual mode, transition status and transition error are read
 * through Info?.SystemInfo?.System, so any null link in that chain leaves those three null. The
 * class sets no defaults and checks no values, so the caller must fill every field before use.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceInfoUi
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public int PackageId { get; set; }
    public Guid Guid { get; set; }
    /// <summary>
    /// This is the only source for ActualMode, TransitionStatus and TransitionError in
    /// GetCloudUpdateStatus; a null Info yields null for all three rather than an exception.
    /// </summary>
    public AgentInfoUi Info { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// This is non-nullable, so an unset value reads as DateTime.MinValue rather than null.
    /// </summary>
    public DateTime LastHeartbeat { get; set; }
    public string IoTName { get; set; }
    public bool IoTEnabled { get; set; }
    public bool IsJoinedToIntune { get; set; }
    public bool ExcludeFromIntuneCompliance { get; set; }
    public string ExclusionReason { get; set; }
    /// <summary>
    /// This is nullable; RawOrganizationLocationId near the end is a separate string, and nothing
    /// here keeps the two in step.
    /// </summary>
    public int? OrganizationLocationId { get; set; }
    public bool DisableIpBasedLocation { get; set; }
    public int? SettingId { get; set; }
    public string SettingName { get; set; }
    public bool Deleted { get; set; }
    public string AgentVersion { get; set; }
    public IntuneCompliantStatusUi IntuneCompliantStatus { get; set; }
    public DeviceStatusUi UpdatesStatus { get; set; }
    public SlaBreachReasonUi SlaBreachReason { get; set; }
    public string[] UnsignedDrivers { get; set; }
    public WsusServerStatus WsusServerStatus { get; set; }
    public FirewallStatusUi FirewallInfo { get; set; }
    /// <summary>
    /// The type fixes no length, so code reading it must check the length before indexing.
    /// </summary>
    public decimal[] Location { get; set; }
    public int SoftwareInstallationStatus { get; set; }
    public bool GeolocationMapEnabled { get; set; }
    /// <summary>
    /// As a nullable bool it has three states: true, false, or null when no value was set.
    /// </summary>
    public bool? ScreenConnectIntegration { get; set; }
    public bool WarrantyInfoEnabled { get; set; }
    public bool TelemetryEnabled { get; set; }
    public bool GeolocationEnabled { get; set; }
    public bool GeolocationApiEnabled { get; set; }
    public bool IntuneDeviceOwnershipEnabled { get; set; }
    public bool DeviceBackupReportEnabled { get; set; }
    public int PackageUserId { get; set; }
    /// <summary>
    /// Null means no uptime was supplied, which is not the same as TimeSpan.Zero.
    /// </summary>
    public TimeSpan? UpTime { get; set; }
    public AppUi[] Applications { get; set; }
    public string PendingReboot { get; set; }
    public DeviceDefenderStatsUi DefenderStats { get; set; }
    /// <summary>
    /// LoadedUsers and FormerUsers are separate arrays of the same type, and either may be null
    /// because no default array is assigned.
    /// </summary>
    public LoadedUserUi[] LoadedUsers { get; set; }
    public LoadedUserUi[] FormerUsers { get; set; }
    public string WindowsAutopilotState { get; set; }
    public int[] NotificationGroupIds { get; set; }
    public int? AssetId { get; set; }
    public string AssetName { get; set; }

    // ========== Device Level Azure AD Migration ==========
    public AzureAdMigrationStatusUi AzureAdMigrationStatus { get; set; }
    public string AzureAdMigrationStatusDescription { get; set; }

    // ========== DEX ==========
    public int? DexScoreOverall { get; set; }

    /// <summary>
    /// DexBand and DexReasons are nullable, like DexScoreOverall above, so a device without a DEX
    /// result can carry none.
    /// </summary>
    public DexBandUi? DexBand { get; set; }

    public DexReasonUi? DexReasons { get; set; }

    /// <summary>
    /// Primary user UPN for from the most recent device inventory collection
    /// When present, this value takes precedence over any AccountInfo-backed PackageUser data.
    /// </summary>
    public string PrimaryUserPrincipalName { get; set; }

    // ========== Cloud Update ==========
    public CloudUpdateReadinessUi CloudUpdateReadiness { get; set; }
    /// <summary>
    /// GetCloudUpdateStatus copies this into ReadinessReasons unchanged, and copies
    /// CloudUpdateReadiness above into Readiness.
    /// </summary>
    public CloudUpdateReadinessReasonsUi CloudUpdateReadinessReasons { get; set; }
    /// <summary>
    /// GetCloudUpdateStatus does not read this; the evaluation time exists only on this DTO.
    /// </summary>
    public DateTime? CloudUpdateReadinessEvaluatedUtc { get; set; }
    public DateTime? IntuneLastSyncUtc { get; set; }
    /// <summary>
    /// GetCloudUpdateStatus passes this on as IntendedMode; because it is non-nullable, an unset
    /// value is the enum's zero member rather than null.
    /// </summary>
    public CloudUpdateModeEnumUi CloudUpdateMode { get; set; }
    /// <summary>
    /// GetCloudUpdateStatus reads neither UpdateRingAssigned nor AutopatchGroupConfigured, so they
    /// reach the UI only as separate flags.
    /// </summary>
    public bool UpdateRingAssigned { get; set; }
    /// <summary>
    /// GetCloudUpdateStatus passes this on as EffectiveMode; it is non-nullable here, unlike the
    /// nullable counterpart on DeviceRow.
    /// </summary>
    public CloudUpdateModeEnumUi EffectiveCloudUpdateMode { get; set; }
    public bool AutopatchGroupConfigured { get; set; }

    /// <summary>
    /// Builds a <see cref="CloudUpdateStatusUi"/> from the individual properties on this instance.
    /// </summary>
    public CloudUpdateStatusUi GetCloudUpdateStatus() => new CloudUpdateStatusUi
    {
        IntendedMode              = CloudUpdateMode,
        EffectiveMode             = EffectiveCloudUpdateMode,
        ActualMode                = Info?.SystemInfo?.System?.ActualCloudUpdateMode,
        TransitionStatus          = Info?.SystemInfo?.System?.CloudUpdateTransitionStatus,
        TransitionError           = Info?.SystemInfo?.System?.CloudUpdateTransitionError,
        Readiness                 = CloudUpdateReadiness,
        ReadinessReasons          = CloudUpdateReadinessReasons,
        IntuneLastSyncUtc         = IntuneLastSyncUtc,
        PrimaryUserPrincipalName  = PrimaryUserPrincipalName,
    };
    /// <summary>
    /// This and the string properties after it hold their values as text; the class neither parses
    /// nor validates them, so the code that fills them sets their format.
    /// </summary>
    public string DexSignals { get; set; }
    public string DexDeviceConfigurationLookupStatus { get; set; }
    public DateTime? DeferredQualityUpdatesPauseExpirationUtc { get; set; }
    public string DriverMetrics { get; set; }
    public string SystemProfile { get; set; }
    public string GraphPermissionIssues { get; set; }
    public string SslCertificateAssessments { get; set; }
    public string SoftwareCommands { get; set; }
    public DateTime? PlannedRebootUtc { get; set; }
    public string FirewallStatus { get; set; }
    public string ApnErrorMessage { get; set; }
    public string IoTIsOnline { get; set; }
    public string SecurityPolicyStatus { get; set; }
    public string OneDriveStatus { get; set; }
    public string PendingExecutions { get; set; }
    public string IoTRaw { get; set; }
    public string IoTConnectionMethod { get; set; }
    public bool IsScreenConnectAlerted { get; set; }
    /// <summary>
    /// The raw and IANA forms of the location time zone are set independently, and neither is
    /// derived from the other here.
    /// </summary>
    public string OrganizationLocationTimeZoneRaw { get; set; }
    public string OrganizationLocationTimeZoneIana { get; set; }
    public string DuoAgent { get; set; }
    public string AutopilotDevice { get; set; }
    public string ManagedDevice { get; set; }
    public string AutomationRuns { get; set; }
    public string IoTReportedPrettyJson { get; set; }
    public string IoTDesiredPrettyJson { get; set; }
    public string ComputerManufacturer { get; set; }
    public string MdmVendor { get; set; }
    public string DeviceSettings { get; set; }
    public string Organization { get; set; }
    public string ComputerSystemProduct { get; set; }
    public string DuoAgentVersionWarning { get; set; }
    public string DeviceSettingsInheritanceSource { get; set; }
    public string UpdateStatus { get; set; }
    public string IoTTags { get; set; }
    public string PsaTicketMappings { get; set; }
    public string RawOrganizationLocationId { get; set; }
}
