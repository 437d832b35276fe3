using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// A key of the Windows agent settings (a WinAgentSettingsKeys row). Every key is a public static
/// field of this type named as the key, which the portal's settings form matches by name with its
/// own Setting properties; <see cref="Keys"/> lists them all. Switches are inheritable (a profile
/// may let the level below, or the device user, control them); the installers of the deployed
/// applications are Software keys; the rest are Core keys.
/// </summary>
public readonly struct WinAgentSettingsKey
{
    public WinAgentSettingsKey(string name, WinAgentSettingsKeyType type, bool isInheritable = false, string defaultValue = null)
    {
        Name = name;
        Type = type;
        IsInheritable = isInheritable;
        DefaultValue = defaultValue;
    }

    public string Name { get; }
    public WinAgentSettingsKeyType Type { get; }
    public bool IsInheritable { get; }

    /// <summary>
    /// The value a profile that stores none reads; null for most keys. The agent package's is the
    /// empty suffix, which names the base package.
    /// </summary>
    public string DefaultValue { get; }

    public override string ToString() => Name;

    public static readonly WinAgentSettingsKey AllowUseCredentialsForPeers = new(nameof(AllowUseCredentialsForPeers), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey AutomaticallyDetectSettings = new(nameof(AutomaticallyDetectSettings), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey AutoUpdate = new(nameof(AutoUpdate), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey AzureIoTHub = new(nameof(AzureIoTHub), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey DriveMapping = new(nameof(DriveMapping), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey LogAnalyticsDependencyUrl = new(nameof(LogAnalyticsDependencyUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey LogAnalyticsUrl32 = new(nameof(LogAnalyticsUrl32), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey LogAnalyticsRulesUrl = new(nameof(LogAnalyticsRulesUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey LogAnalyticsUrl64 = new(nameof(LogAnalyticsUrl64), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey AzureMonitorUrl = new(nameof(AzureMonitorUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey LogAnalyticsWorkspaceId = new(nameof(LogAnalyticsWorkspaceId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey LowSpaceAlert = new(nameof(LowSpaceAlert), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey ConnectionAlertsMins = new(nameof(ConnectionAlertsMins), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey MaxUploadSize = new(nameof(MaxUploadSize), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey NumberOfDaysBeforeOrphaned = new(nameof(NumberOfDaysBeforeOrphaned), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey RemoteAppFolder = new(nameof(RemoteAppFolder), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey RemoteAppFolderName = new(nameof(RemoteAppFolderName), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey ScreenConnectIntegration = new(nameof(ScreenConnectIntegration), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey ScreenConnectPassword = new(nameof(ScreenConnectPassword), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey ScreenConnectUrl = new(nameof(ScreenConnectUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey ScreenConnectUserName = new(nameof(ScreenConnectUserName), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey SetupO365 = new(nameof(SetupO365), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SetupO365Url = new(nameof(SetupO365Url), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey TsPrintAgentUrl = new(nameof(TsPrintAgentUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey TsPrintEnabled = new(nameof(TsPrintEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey TsPrinterUrl = new(nameof(TsPrinterUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey TsScanAgentUrl = new(nameof(TsScanAgentUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey TsScanEnabled = new(nameof(TsScanEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey TsScanUrl = new(nameof(TsScanUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey UploadTimeout = new(nameof(UploadTimeout), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WsusServerUrl = new(nameof(WsusServerUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WsusSettings = new(nameof(WsusSettings), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey WsusServerTargetGroupEnabled = new(nameof(WsusServerTargetGroupEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey WsusMoveToFeatureUpdateGroup = new(nameof(WsusMoveToFeatureUpdateGroup), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey WsusOsForFeatureUpdateGroup = new(nameof(WsusOsForFeatureUpdateGroup), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey TrustedSites = new(nameof(TrustedSites), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WarrantyInfoEnabled = new(nameof(WarrantyInfoEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey WarrantyInfoHpApiUrl = new(nameof(WarrantyInfoHpApiUrl), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WarrantyInfoHpApiKey = new(nameof(WarrantyInfoHpApiKey), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WarrantyInfoHpApiSecret = new(nameof(WarrantyInfoHpApiSecret), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey GeolocationEnabled = new(nameof(GeolocationEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey GeolocationApiKey = new(nameof(GeolocationApiKey), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey PurviewInfoProtectionEnabled = new(nameof(PurviewInfoProtectionEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey PurviewInfoProtectionUrl = new(nameof(PurviewInfoProtectionUrl), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey TelemetryEnabled = new(nameof(TelemetryEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey MicrosoftTeamsEnabled = new(nameof(MicrosoftTeamsEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey MicrosoftTeamsUrl = new(nameof(MicrosoftTeamsUrl), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey MicrosoftTeamsUrlX64 = new(nameof(MicrosoftTeamsUrlX64), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey GoogleChromeEnabled = new(nameof(GoogleChromeEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey GoogleChromeUrl = new(nameof(GoogleChromeUrl), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey AcrobatReaderEnabled = new(nameof(AcrobatReaderEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey AcrobatReaderUrl = new(nameof(AcrobatReaderUrl), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey WindowsUpdateSettings = new(nameof(WindowsUpdateSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WindowsPatchManagement = new(nameof(WindowsPatchManagement), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey CloudUpdateMode = new(nameof(CloudUpdateMode), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey CloudUpdateSettings = new(nameof(CloudUpdateSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey InternetZoneSettings = new(nameof(InternetZoneSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey MimecastForOutlookEnabled = new(nameof(MimecastForOutlookEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey MimecastForOutlookUrl = new(nameof(MimecastForOutlookUrl), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey MimecastForOutlookUrlX64 = new(nameof(MimecastForOutlookUrlX64), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey ScreenSaver = new(nameof(ScreenSaver), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey UsedScreenSaver = new(nameof(UsedScreenSaver), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey ScreenSaverIsSecure = new(nameof(ScreenSaverIsSecure), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey ScreenSaveTimeOut = new(nameof(ScreenSaveTimeOut), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey PowerManagementEnabled = new(nameof(PowerManagementEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey PowerManagementSleepTimeout = new(nameof(PowerManagementSleepTimeout), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey PowerManagementSleepTimeoutDCPower = new(nameof(PowerManagementSleepTimeoutDCPower), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey PowerManagementDisplayTimeout = new(nameof(PowerManagementDisplayTimeout), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey PowerManagementDisplayTimeoutDCPower = new(nameof(PowerManagementDisplayTimeoutDCPower), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey IntuneDeviceOwnershipEnabled = new(nameof(IntuneDeviceOwnershipEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey IntuneDeviceOwnership = new(nameof(IntuneDeviceOwnership), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey IntuneAutoEnrollDevice = new(nameof(IntuneAutoEnrollDevice), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey IntuneAutoEnrollDeviceLocations = new(nameof(IntuneAutoEnrollDeviceLocations), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey SecurityLsaProtection = new(nameof(SecurityLsaProtection), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityUacAutomaticDeny = new(nameof(SecurityUacAutomaticDeny), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityAdditionalAuth = new(nameof(SecurityAdditionalAuth), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDontExecuteAutorun = new(nameof(SecurityDontExecuteAutorun), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecuritySetLanNtlmV2 = new(nameof(SecuritySetLanNtlmV2), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableAnonymousShares = new(nameof(SecurityDisableAnonymousShares), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableNetworkBridge = new(nameof(SecurityDisableNetworkBridge), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityEnableAdminPassManagement = new(nameof(SecurityEnableAdminPassManagement), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableLocalPasswordStorage = new(nameof(SecurityDisableLocalPasswordStorage), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityMsNetworkClientSignCommunications = new(nameof(SecurityMsNetworkClientSignCommunications), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityUacLocalAccountRestrictions = new(nameof(SecurityUacLocalAccountRestrictions), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityProhibitInternetConnectionSharing = new(nameof(SecurityProhibitInternetConnectionSharing), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableInvalidSignatureInstallations = new(nameof(SecurityDisableInvalidSignatureInstallations), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableContinueRunningOnChromeClosed = new(nameof(SecurityDisableContinueRunningOnChromeClosed), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableChromePasswordManager = new(nameof(SecurityDisableChromePasswordManager), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableInstallElevanted = new(nameof(SecurityDisableInstallElevanted), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableJsAdobeDc = new(nameof(SecurityDisableJsAdobeDc), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDomainUserElevateNetworkLocation = new(nameof(SecurityDomainUserElevateNetworkLocation), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityBlockChromeThirdPartyCookies = new(nameof(SecurityBlockChromeThirdPartyCookies), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityControlledFolderAccess = new(nameof(SecurityControlledFolderAccess), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableFlashAdobeReaderDc = new(nameof(SecurityDisableFlashAdobeReaderDc), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityDisableJsAdobeReaderDc = new(nameof(SecurityDisableJsAdobeReaderDc), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityRemoteDesktopSecurityTls = new(nameof(SecurityRemoteDesktopSecurityTls), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityBlankPasswordsToConsoleLogon = new(nameof(SecurityBlankPasswordsToConsoleLogon), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityInteractiveLogonFirst = new(nameof(SecurityInteractiveLogonFirst), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SecurityMdmWinsOverGp = new(nameof(SecurityMdmWinsOverGp), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableDeviceInstallSoftwareRequestErrorReport = new(nameof(DisableDeviceInstallSoftwareRequestErrorReport), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey PreventIcmpRedirectsFromOerriding = new(nameof(PreventIcmpRedirectsFromOerriding), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey BlockOutdatedActivexForIe = new(nameof(BlockOutdatedActivexForIe), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableBasicAuthForWinRmClient = new(nameof(DisableBasicAuthForWinRmClient), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableBasicAuthForWinRmService = new(nameof(DisableBasicAuthForWinRmService), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableAutoplayForNonVolumeDevices = new(nameof(DisableAutoplayForNonVolumeDevices), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableAutoplayForAllVolumeDevices = new(nameof(DisableAutoplayForAllVolumeDevices), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableEnumerateAdministratorOnElevation = new(nameof(DisableEnumerateAdministratorOnElevation), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableIpSourceRouting = new(nameof(DisableIpSourceRouting), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableMergeMsDefenderRules = new(nameof(DisableMergeMsDefenderRules), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableMergeMsDefenderConnection = new(nameof(DisableMergeMsDefenderConnection), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableSmbV1ClientDriver = new(nameof(DisableSmbV1ClientDriver), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DisableSolicitedRemoteAssistance = new(nameof(DisableSolicitedRemoteAssistance), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey HideOptionChangeUpdates = new(nameof(HideOptionChangeUpdates), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey MsOfficeEnableAutoUpdates = new(nameof(MsOfficeEnableAutoUpdates), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey SetIpV6SourceRoutingHighestProtection = new(nameof(SetIpV6SourceRoutingHighestProtection), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey MicrosoftDefenderEnabled = new(nameof(MicrosoftDefenderEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey MicrosoftDefenderDeployEnabled = new(nameof(MicrosoftDefenderDeployEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey MicrosoftDefenderDeployKey = new(nameof(MicrosoftDefenderDeployKey), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey MicrosoftDefenderAllowSampleCollections = new(nameof(MicrosoftDefenderAllowSampleCollections), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey PhishAlertOutlookPluginEnabled = new(nameof(PhishAlertOutlookPluginEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey PhishAlertOutlookPluginUrl = new(nameof(PhishAlertOutlookPluginUrl), WinAgentSettingsKeyType.Software);
    public static readonly WinAgentSettingsKey PhishAlertOutlookPluginLicenseKey = new(nameof(PhishAlertOutlookPluginLicenseKey), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey AgentPackage = new(nameof(AgentPackage), WinAgentSettingsKeyType.Core, defaultValue: string.Empty);
    public static readonly WinAgentSettingsKey DeviceLocalAdminEnabled = new(nameof(DeviceLocalAdminEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey DeviceLocalAdmin = new(nameof(DeviceLocalAdmin), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey AutoRotateLocalAdminPassword = new(nameof(AutoRotateLocalAdminPassword), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey AutoRotateLocalAdminPasswordInterval = new(nameof(AutoRotateLocalAdminPasswordInterval), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey CleanupSettings = new(nameof(CleanupSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WingetSettingsEnabled = new(nameof(WingetSettingsEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey IntuneSettings = new(nameof(IntuneSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey IntuneCompliance = new(nameof(IntuneCompliance), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WingetSettings = new(nameof(WingetSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey FirewallSettings = new(nameof(FirewallSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey EnrollMicrosoftAutopilot = new(nameof(EnrollMicrosoftAutopilot), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey CollectBitlockerKeys = new(nameof(CollectBitlockerKeys), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey AzureDevicesGroupEnabled = new(nameof(AzureDevicesGroupEnabled), WinAgentSettingsKeyType.Bool, isInheritable: true);
    public static readonly WinAgentSettingsKey AzureDevicesGroupId = new(nameof(AzureDevicesGroupId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey AutopatchDevicesGroupId = new(nameof(AutopatchDevicesGroupId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WindowsAutopilotProfileId = new(nameof(WindowsAutopilotProfileId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey EspProfileId = new(nameof(EspProfileId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey DexEventSettings = new(nameof(DexEventSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey DiagnosticsSettings = new(nameof(DiagnosticsSettings), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey AzureEspProfileObjectId = new(nameof(AzureEspProfileObjectId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey AzureWindowsAutopilotProfileObjectId = new(nameof(AzureWindowsAutopilotProfileObjectId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey AzureWindowsUpdateRingObjectId = new(nameof(AzureWindowsUpdateRingObjectId), WinAgentSettingsKeyType.Core);
    public static readonly WinAgentSettingsKey WufbDevicesGroupId = new(nameof(WufbDevicesGroupId), WinAgentSettingsKeyType.Core);

    /// <summary>Every key above, in declaration order (declared last, so the fields are set).</summary>
    public static readonly IReadOnlyList<WinAgentSettingsKey> Keys = typeof(WinAgentSettingsKey)
        .GetFields(BindingFlags.Public | BindingFlags.Static)
        .Where(o => o.FieldType == typeof(WinAgentSettingsKey))
        .Select(o => (WinAgentSettingsKey)o.GetValue(null))
        .ToArray();
}
