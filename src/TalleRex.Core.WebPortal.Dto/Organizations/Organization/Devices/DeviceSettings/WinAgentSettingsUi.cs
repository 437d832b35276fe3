/*
 * Carries one level of the Windows agent policy as a property bag with no methods, so nothing in
 * it checks, merges or orders values, and callers may set properties in any order. Nearly every
 * policy value is wrapped in Setting<T>, whose type argument ranges from bool, int and string to
 * arrays and nested setting objects. The identity fields at the top and the strings at the end are
 * bare and carry no parent value. Each secret-bearing Setting<string> has a companion bool
 * UseExisting flag that starts out true.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

/// <summary>
/// Full agent policy for one level of the inheritance tree; each Setting holds its own and its
/// parent's value.
/// </summary>
public class WinAgentSettingsUi
{
    public string Name { get; set; }
    /// <summary>
    /// Declared nullable, so a payload can leave the type out and it stays null rather than taking
    /// a default value.
    /// </summary>
    public WinAgentSettingsTypeUi? Type { get; set; }
    /// <summary>
    /// ParentId is null at the root; ParentIsNotNull is a separate flag, not derived from ParentId.
    /// </summary>
    public int? ParentId { get; set; }
    public bool ParentIsNotNull { get; set; }
    /// <summary>
    /// Nullable like ParentId, so an absent item id stays null instead of becoming 0.
    /// </summary>
    public int? ItemId { get; set; }

    /// <summary>
    /// Kept apart from IntuneAutoEnrollDeviceLocations, the Setting of int ids below.
    /// </summary>
    public IntuneAutoEnrollDeviceLocations IntuneAutoEnrollDeviceLocationsSelected { get; set; }
    public Setting<bool> AllowUseCredentialsForPeers { get; set; }

    public Setting<bool> AutomaticallyDetectSettings { get; set; }
    public Setting<bool> AutoUpdate { get; set; }

    /// <summary>
    /// The IoT Hub connection is a structured IoTConnectionStringUi value rather than a single
    /// string, so it travels inside one Setting as a whole object.
    /// </summary>
    public Setting<IoTConnectionStringUi> AzureIoTHub { get; set; }
    public Setting<bool> DriveMapping { get; set; }
    public Setting<string> LogAnalyticsDependencyUrl { get; set; }
    /// <summary>
    /// LogAnalyticsUrl32 and LogAnalyticsUrl64 are independent settings; filling one does not fill
    /// the other.
    /// </summary>
    public Setting<string> LogAnalyticsUrl32 { get; set; }
    public Setting<string> LogAnalyticsRulesUrl { get; set; }
    public Setting<string> LogAnalyticsUrl64 { get; set; }
    public Setting<string> AzureMonitorUrl { get; set; }
    public Setting<int> LogAnalyticsWorkspaceId { get; set; }
    /// <summary>
    /// Int settings such as these four carry no unit or range check in this type, so zero or
    /// negative numbers pass through unchanged.
    /// </summary>
    public Setting<int> LowSpaceAlert { get; set; }
    public Setting<int> ConnectionAlertsMins { get; set; }
    public Setting<int> MaxUploadSize { get; set; }
    public Setting<int> NumberOfDaysBeforeOrphaned { get; set; }
    public Setting<bool> RemoteAppFolder { get; set; }
    public Setting<string> RemoteAppFolderName { get; set; }
    public Setting<bool> ScreenConnectIntegration { get; set; }
    /// <summary>
    /// The secret-like values pair with UseExisting flags, so an empty field can keep the stored
    /// secret.
    /// </summary>
    public Setting<string> ScreenConnectPassword { get; set; }
    public Setting<string> ScreenConnectUrl { get; set; }
    public Setting<string> ScreenConnectUserName { get; set; }
    public Setting<bool> SetupO365 { get; set; }
    public Setting<string> SetupO365Url { get; set; }
    public Setting<string> TsPrintAgentUrl { get; set; }
    public Setting<bool> TsPrintEnabled { get; set; }
    public Setting<string> TsPrinterUrl { get; set; }
    public Setting<string> TsScanAgentUrl { get; set; }
    public Setting<bool> TsScanEnabled { get; set; }
    public Setting<string> TsScanUrl { get; set; }
    public Setting<int> UploadTimeout { get; set; }
    public Setting<string> WsusServerUrl { get; set; }
    public Setting<bool> WsusSettings { get; set; }
    public Setting<bool> WsusServerTargetGroupEnabled { get; set; }
    public Setting<bool> WsusMoveToFeatureUpdateGroup { get; set; }
    public Setting<WsusOsGroupUi[]> WsusOsForFeatureUpdateGroup { get; set; }
    public Setting<TrustedSiteUi[]> TrustedSites { get; set; }
    public Setting<bool> WarrantyInfoEnabled { get; set; }

    public Setting<string> WarrantyInfoHpApiUrl { get; set; }
    public Setting<string> WarrantyInfoHpApiKey { get; set; }
    public Setting<string> WarrantyInfoHpApiSecret { get; set; }
    /// <summary>
    /// Defaults to true, so the stored value is kept unless the caller clears the flag.
    /// </summary>
    public bool UseExistingScreenConnectPassword { get; set; } = true;
    /// <summary>
    /// Each secret has its own flag: the key pairs with this one and the secret with the next. A
    /// caller can clear UseExistingWarrantyInfoHpApiKey to send a new key while leaving the
    /// secret's flag true.
    /// </summary>
    public bool UseExistingWarrantyInfoHpApiKey { get; set; } = true;
    public bool UseExistingWarrantyInfoHpApiSecret { get; set; } = true;
    public Setting<bool> GeolocationEnabled { get; set; }
    public Setting<string> GeolocationApiKey { get; set; }
    /// <summary>
    /// Pairs with GeolocationApiKey above and, like the other UseExisting flags, starts true on
    /// every new instance, including one deserialized from a payload that omits it.
    /// </summary>
    public bool UseExistingGeolocationApiKey { get; set; } = true;
    public Setting<bool> PurviewInfoProtectionEnabled { get; set; }
    public Setting<string> PurviewInfoProtectionUrl { get; set; }
    public Setting<bool> TelemetryEnabled { get; set; }
    public Setting<bool> MicrosoftTeamsEnabled { get; set; }
    public Setting<string> MicrosoftTeamsUrl { get; set; }
    /// <summary>
    /// The x64 Teams URL is a separate setting from MicrosoftTeamsUrl, as with the Mimecast pair
    /// further down.
    /// </summary>
    public Setting<string> MicrosoftTeamsUrlX64 { get; set; }
    public Setting<bool> GoogleChromeEnabled { get; set; }
    public Setting<string> GoogleChromeUrl { get; set; }
    public Setting<bool> AcrobatReaderEnabled { get; set; }
    public Setting<string> AcrobatReaderUrl { get; set; }

    public Setting<WindowsUpdateSettingsUi> WindowsUpdateSettings { get; set; }
    /// <summary>
    /// WindowsPatchManagementUi sets its own defaults in its initializers, so a fresh instance
    /// placed here already has SLA-miss notifications on with a 48-hour interval.
    /// </summary>
    public Setting<WindowsPatchManagementUi> WindowsPatchManagement { get; set; }

    /// <summary>
    /// Nullable enum, which lets an unset mode be told apart from the first enum member.
    /// </summary>
    public Setting<CloudUpdateModeEnumUi?> CloudUpdateMode { get; set; }
    public Setting<CloudUpdateSettingsUi> CloudUpdateSettings { get; set; }

    public Setting<InternetZoneSettingsUi> InternetZoneSettings { get; set; }

    public Setting<bool> MimecastForOutlookEnabled { get; set; }
    public Setting<string> MimecastForOutlookUrl { get; set; }
    public Setting<string> MimecastForOutlookUrlX64 { get; set; }

    public Setting<bool> ScreenSaver { get; set; }
    /// <summary>
    /// Nullable, so no chosen screen saver stays null. It is held apart from the ScreenSaver on/off
    /// flag above, and nothing here keeps the two consistent.
    /// </summary>
    public Setting<ScreenSaverUi?> UsedScreenSaver { get; set; }

    public Setting<bool> ScreenSaverIsSecure { get; set; }
    public Setting<int> ScreenSaveTimeOut { get; set; }

    public Setting<bool> PowerManagementEnabled { get; set; }
    public Setting<int> PowerManagementSleepTimeout { get; set; }
    /// <summary>
    /// Sleep and display each have a separate DC-power setting, giving four independent int
    /// timeouts with no unit fixed by this type.
    /// </summary>
    public Setting<int> PowerManagementSleepTimeoutDCPower { get; set; }
    public Setting<int> PowerManagementDisplayTimeout { get; set; }
    public Setting<int> PowerManagementDisplayTimeoutDCPower { get; set; }


    public Setting<bool> IntuneDeviceOwnershipEnabled { get; set; }
    /// <summary>
    /// The nullable ownership type is separate from the IntuneDeviceOwnershipEnabled flag. The type
    /// can be null while the flag is true, or the reverse.
    /// </summary>
    public Setting<DeviceOwnerTypeEnumUi?> IntuneDeviceOwnership { get; set; }


    public Setting<bool> IntuneAutoEnrollDevice { get; set; }
    /// <summary>
    /// Location ids; the array may be null or empty.
    /// </summary>
    public Setting<int[]> IntuneAutoEnrollDeviceLocations { get; set; }


    /// <summary>
    /// Each hardening switch from here to SetIpV6SourceRoutingHighestProtection is its own
    /// Setting&lt;bool&gt;, so each is set independently of the others.
    /// </summary>
    public Setting<bool> SecurityLsaProtection { get; set; }
    public Setting<bool> SecurityUacAutomaticDeny { get; set; }
    public Setting<bool> SecurityAdditionalAuth { get; set; }
    public Setting<bool> SecurityDontExecuteAutorun { get; set; }
    public Setting<bool> SecuritySetLanNtlmV2 { get; set; }
    public Setting<bool> SecurityDisableAnonymousShares { get; set; }
    public Setting<bool> SecurityDisableNetworkBridge { get; set; }
    public Setting<bool> SecurityEnableAdminPassManagement { get; set; }
    public Setting<bool> SecurityDisableLocalPasswordStorage { get; set; }
    public Setting<bool> SecurityMsNetworkClientSignCommunications { get; set; }
    public Setting<bool> SecurityUacLocalAccountRestrictions { get; set; }
    public Setting<bool> SecurityProhibitInternetConnectionSharing { get; set; }
    public Setting<bool> SecurityDisableInvalidSignatureInstallations { get; set; }
    public Setting<bool> SecurityDisableContinueRunningOnChromeClosed { get; set; }
    public Setting<bool> SecurityDisableChromePasswordManager { get; set; }
    public Setting<bool> SecurityDisableInstallElevanted { get; set; }
    public Setting<bool> SecurityDisableJsAdobeDc { get; set; }
    public Setting<bool> SecurityDomainUserElevateNetworkLocation { get; set; }
    public Setting<bool> SecurityBlockChromeThirdPartyCookies { get; set; }
    public Setting<bool> SecurityControlledFolderAccess { get; set; }
    public Setting<bool> SecurityDisableFlashAdobeReaderDc { get; set; }
    public Setting<bool> SecurityDisableJsAdobeReaderDc { get; set; }
    public Setting<bool> SecurityRemoteDesktopSecurityTls { get; set; }
    public Setting<bool> SecurityBlankPasswordsToConsoleLogon { get; set; }
    public Setting<bool> SecurityInteractiveLogonFirst { get; set; }
    public Setting<bool> SecurityMdmWinsOverGp { get; set; }
    public Setting<bool> DisableDeviceInstallSoftwareRequestErrorReport { get; set; }
    public Setting<bool> PreventIcmpRedirectsFromOerriding { get; set; }
    public Setting<bool> BlockOutdatedActivexForIe { get; set; }
    public Setting<bool> DisableBasicAuthForWinRmClient { get; set; }
    public Setting<bool> DisableBasicAuthForWinRmService { get; set; }
    public Setting<bool> DisableAutoplayForNonVolumeDevices { get; set; }
    public Setting<bool> DisableAutoplayForAllVolumeDevices { get; set; }
    public Setting<bool> DisableEnumerateAdministratorOnElevation { get; set; }
    public Setting<bool> DisableIpSourceRouting { get; set; }
    public Setting<bool> DisableMergeMsDefenderRules { get; set; }
    public Setting<bool> DisableMergeMsDefenderConnection { get; set; }
    public Setting<bool> DisableSmbV1ClientDriver { get; set; }
    public Setting<bool> DisableSolicitedRemoteAssistance { get; set; }
    public Setting<bool> HideOptionChangeUpdates { get; set; }
    public Setting<bool> MsOfficeEnableAutoUpdates { get; set; }
    public Setting<bool> SetIpV6SourceRoutingHighestProtection { get; set; }


    public Setting<bool> MicrosoftDefenderEnabled { get; set; }
    public Setting<bool> MicrosoftDefenderDeployEnabled { get; set; }
    /// <summary>
    /// Defaults to true, keeping the stored deploy key unless the caller clears the flag.
    /// </summary>
    public bool UseExistingMicrosoftDefenderDeployKey { get; set; } = true;
    public Setting<string> MicrosoftDefenderDeployKey { get; set; }
    public Setting<bool> MicrosoftDefenderAllowSampleCollections { get; set; }


    public Setting<bool> PhishAlertOutlookPluginEnabled { get; set; }
    public Setting<string> PhishAlertOutlookPluginUrl { get; set; }
    /// <summary>
    /// Starts true like the other UseExisting flags and pairs with
    /// PhishAlertOutlookPluginLicenseKey on the next line.
    /// </summary>
    public bool UseExistingPhishAlertOutlookPluginLicenseKey { get; set; } = true;
    public Setting<string> PhishAlertOutlookPluginLicenseKey { get; set; }

    public Setting<string> AgentPackage { get; set; }

    public Setting<bool> DeviceLocalAdminEnabled { get; set; }
    /// <summary>
    /// The local admin value is a plain Setting&lt;string&gt;, with DeviceLocalAdminEnabled above
    /// as its separate on/off switch.
    /// </summary>
    public Setting<string> DeviceLocalAdmin { get; set; }

    public Setting<bool> AutoRotateLocalAdminPassword { get; set; }
    /// <summary>
    /// The rotation interval is an int whose unit is not fixed here; any value, including 0, passes
    /// through unchecked.
    /// </summary>
    public Setting<int> AutoRotateLocalAdminPasswordInterval { get; set; }

    public Setting<CleanupSettingsUi> CleanupSettings { get; set; }

    public Setting<bool> WingetSettingsEnabled { get; set; }
    /// <summary>
    /// WingetSettingsEnabled is a separate Setting&lt;bool&gt; from WingetSettings below, and
    /// nothing in this type links the flag to the object.
    /// </summary>
    public Setting<DeviceIntuneSettingsUi> IntuneSettings { get; set; }
    public Setting<IntuneComplianceDeviceTemplateUi> IntuneCompliance { get; set; }
    public Setting<WingetSettingsUi> WingetSettings { get; set; }

    public Setting<FirewallSettingsUi> FirewallSettings { get; set; }
    public Setting<bool> EnrollMicrosoftAutopilot { get; set; }
    public Setting<bool> CollectBitlockerKeys { get; set; }

    public Setting<bool> AzureDevicesGroupEnabled { get; set; }
    /// <summary>
    /// The group id is held as a string and paired with AzureDevicesGroupEnabled; no format is
    /// checked here.
    /// </summary>
    public Setting<string> AzureDevicesGroupId { get; set; }

    public Setting<string> AutopatchDevicesGroupId { get; set; }
    /// <summary>
    /// Plain string without inheritance, unlike the group id above.
    /// </summary>
    public string AutopatchDevicesGroupName { get; set; }

    public Setting<string> WindowsAutopilotProfileId { get; set; }
    /// <summary>
    /// String id, while IntuneEspProfileUi.Id is an int.
    /// </summary>
    public Setting<string> EspProfileId { get; set; }

    public Setting<DeviceDexEventSettingsUi> DexEventSettings { get; set; }
    public Setting<DiagnosticsSettingsUi> DiagnosticsSettings { get; set; }
    /// <summary>
    /// From here to the end the properties are bare, not Setting&lt;T&gt;, so each carries a single
    /// value with no parent counterpart. Strings left unset stay null, and IsGroupPolicy stays
    /// false.
    /// </summary>
    public string ReportUrl { get; set; }
    public string Value { get; set; }
    public string ValueName { get; set; }
    public bool IsGroupPolicy { get; set; }
    public string GroupPolicyKey { get; set; }
    public string GroupPolicyValue { get; set; }
    public string OutdatedAntivirusProducts { get; set; }
    public string AgentProductSwitchPolicy { get; set; }
    public string SelfEncryptingDriveAdministratorConfiguration { get; set; }
}
