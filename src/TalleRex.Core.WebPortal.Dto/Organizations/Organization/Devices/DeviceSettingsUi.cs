/*
 * Carries per-device Active Directory, Veeam, diagnostics and other device state as a plain data
 * object with no logic of its own. Each credential set pairs a login with a password and a
 * UseExisting flag, and the AD, Veeam and Veeam O365 API passwords carry WriteOnlySecret. Each
 * integration's settings are followed by its last login or connect outcome, held as a nullable
 * boolean with a message, so a third state beside success and failure is possible.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Per-device integration settings for Active Directory, Veeam, and diagnostics.
/// </summary>
public class DeviceSettingsUi
{
    public bool AdEnabled { get; set; }
    public bool AdLdapsEnabled { get; set; }
    public string AdLogin { get; set; }

    [WriteOnlySecret]
    public string AdPass { get; set; }

    /// <summary>
    /// Defaults to true so that saving without a new AdPass keeps the stored password.
    /// </summary>
    public bool UseExistingAdPass { get; set; } = true;

    public bool AdSyncPass { get; set; }
    /// <summary>
    /// Nullable, so besides true and false it can hold no result at all; AdLastLoginMessage carries
    /// the text that goes with it.
    /// </summary>
    public bool? AdLastLoginResult { get; set; }
    public string AdLastLoginMessage { get; set; }
    public string AdDomainSuffixForNewUsers { get; set; }

    /// <summary>
    /// Veeam settings split into a database connection group and a separate O365 API group further
    /// down, each with its own login, write-only password, keep-existing flag and last-result pair.
    /// </summary>
    public bool VeeamEnabled { get; set; }
    public VeeamDatabaseTypeUi VeeamDatabaseType { get; set; }
    public string VeeamServer { get; set; }
    public string VeeamDb { get; set; }
    public bool VeeamTrusted { get; set; }
    public string VeeamLogin { get; set; }

    [WriteOnlySecret]
    public string VeeamPass { get; set; }

    /// <summary>
    /// Same behaviour as UseExistingAdPass, applied to VeeamPass.
    /// </summary>
    public bool UseExistingVeeamPass { get; set; } = true;

    public bool VeeamO365Enabled { get; set; }
    public string VeeamO365ApiUrl { get; set; }
    public string VeeamO365ApiLogin { get; set; }

    [WriteOnlySecret]
    public string VeeamO365ApiPass { get; set; }

    /// <summary>
    /// Same behaviour as UseExistingAdPass, applied to VeeamO365ApiPass.
    /// </summary>
    public bool UseExistingVeeamO365ApiPass { get; set; } = true;

    /// <summary>
    /// Same nullable result-plus-message pattern as AdLastLoginResult, kept separately for the
    /// database connection and, two lines down, for the O365 API.
    /// </summary>
    public bool? VeeamLastConnectResult { get; set; }
    public string VeeamLastConnectMessage { get; set; }
    public bool? VeeamO365LastConnectResult { get; set; }
    public string VeeamO365LastConnectMessage { get; set; }
    /// <summary>
    /// The nullable Veeam thresholds use null to mean no device value is set.
    /// </summary>
    public int? VeeamMaxLastSeenDaysCount { get; set; }
    public int? VeeamMinRestorePointsCount { get; set; }
    public int? VeeamMinCopiesCount { get; set; }
    public int? VeeamMinRpoDaysAllowed { get; set; }
    /// <summary>
    /// Nullable like DiagnosticsProcessRing below, so null can stand for a state that is neither on
    /// nor off.
    /// </summary>
    public bool? AutoDeepDiveEnabled { get; set; }
    /// <summary>
    /// Null means the device has no override and uses the organisation's ring mode.
    /// </summary>
    public ProcessRingModeUi? DiagnosticsProcessRing { get; set; }
    /// <summary>
    /// AutoDiagnosisExcluded and the four fields after it describe one exclusion: the reason, and
    /// which user last changed it, by id and by name, and when; the id and timestamp are nullable,
    /// so an exclusion can carry no record of who set it.
    /// </summary>
    public bool AutoDiagnosisExcluded { get; set; }
    public string AutoDiagnosisExclusionReason { get; set; }
    public int? AutoDiagnosisExclusionUpdatedByUserId { get; set; }
    public string AutoDiagnosisExclusionUpdatedBy { get; set; }
    public DateTime? AutoDiagnosisExclusionUpdatedOnUtc { get; set; }
    /// <summary>
    /// Drive letters left out of low disk space checks.
    /// </summary>
    public char[] ExcludedLowSpaceDrives { get; set; }
    public bool AzureIotDisabled { get; set; }
    public DeviceOwnerTypeEnumUi IntuneDeviceOwnership { get; set; }
    public string WindowsProductKey { get; set; }
    public string VhdProfilePath { get; set; }
    public string VhdUsername { get; set; }
    public string VhdPassword { get; set; }
    public string WindowsActivationRequestToken { get; set; }
    public string WindowsActivationInstallationId { get; set; }
    public string NetworkComplianceState { get; set; }
    public string NetworkComplianceLabel { get; set; }
    public string WifiAssociated { get; set; }
    public string WifiSsid { get; set; }
    public string WifiDns1 { get; set; }
    public string WifiDns2 { get; set; }
    public string WifiHasSafeDns { get; set; }
    public string VpnIpSecConnectionStatus { get; set; }
    public string WifiBlockedAccessPoints { get; set; }
    public string WifiMonitoredSsids { get; set; }
    public string PreviousHighSeverityDexRunHours { get; set; }
    public string DefaultBrowserStatus { get; set; }
    public string DefaultMailAppStatus { get; set; }
    public string AgentInstallStatus { get; set; }
    public string AgentSource { get; set; }
    public string AutomaticMaintenanceStatus { get; set; }
    public string WinUpdateLastResultSource { get; set; }
    public DateTime? WinUpdateResultUpdatedAtUtc { get; set; }
    /// <summary>
    /// A plain int, unlike the nullable Veeam thresholds above, so zero cannot be told apart from
    /// no value being set.
    /// </summary>
    public int DcomIssueCount { get; set; }
    public string VssErrors { get; set; }
    public string PreviousCleanupRunSummary { get; set; }
    public string PreviousCleanupRunCurrentOutcome { get; set; }
    public string PreviousCleanupRunCurrentSize { get; set; }
    public string PreviousCleanupRunDateFinished { get; set; }
    public string PreviousModuleRunCompleted { get; set; }
    public string InstalledCAsStatus { get; set; }
    public string InstalledVPNs { get; set; }
    public string InstalledUnlicensedSuites { get; set; }
    public string QualityAggregateCurrentStatus { get; set; }
    public string QualityAggregateHistoryStatus { get; set; }
    public string KnownFreeOtherUpdatesInstalled { get; set; }
    public string TimedOutDiskCommands { get; set; }
    public string DisksIncludingReadOnly { get; set; }
    public string SecurityStatusAgreement { get; set; }
    public string SecurityStatusWindowsSecurity { get; set; }
    public string SecurityStatusOsSecurity { get; set; }
    public string SecurityStatusOther { get; set; }
    public string SecurityProductIssuesString { get; set; }
    public string HealthStatus { get; set; }
    public string DeviceHealthDetails { get; set; }
    public string DeviceHealthScripts { get; set; }
    public string DeviceHealthRuns { get; set; }
    public string QueryWindowsRegistraryKeyResult { get; set; }
    public string ThermalStatus { get; set; }
    public string ScreenConnectEventConfig { get; set; }
    public string FreeSpaceDrives { get; set; }
    public string ResourceUsage { get; set; }
    public string DeviceDexPolicyUi { get; set; }
    public string DeviceDexPolicyHistory { get; set; }
    public string OrganizationMatchesById { get; set; }
    public string OrganizationEntity { get; set; }
    public string OrganizationLocation { get; set; }
    public string SGroupsAvailableToInherit { get; set; }
    public string AutomationSchedulesDeviceHasVersion { get; set; }
    /// <summary>
    /// These three flags also appear under the same names and types on DeviceInfoUi.
    /// </summary>
    public bool GeolocationEnabled { get; set; }
    public bool TelemetryEnabled { get; set; }
    public bool WarrantyInfoEnabled { get; set; }
    public string GeolocationApiKey { get; set; }
    public string WindowsPatchManagement { get; set; }
    public string AutopilotDevice { get; set; }
    public string ManagedDevice { get; set; }
    public bool IntuneDeviceOwnershipEnabled { get; set; }
    /// <summary>
    /// Unlike the bool? property of the same name on DeviceInfoUi, this one is a string, so values
    /// cannot be assigned between the two classes without a conversion.
    /// </summary>
    public string ScreenConnectIntegration { get; set; }
    public string WsusServerUrl { get; set; }
    public string CompanyPortalEvents { get; set; }
    public string Notes { get; set; }
    public string SecuritySelfHealingMetadata { get; set; }
    public string AutoDeepDiveAgentPolicyOverride { get; set; }
}
