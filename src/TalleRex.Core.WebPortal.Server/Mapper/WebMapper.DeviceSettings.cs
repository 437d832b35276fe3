/*
 * Converts device records, agent settings, trusted sites, auto deep-dive policies, device settings
 * and firewall state between server-side types and the web portal's UI types. It uses Mapperly
 * partial methods, whose bodies are generated at compile time from the attributes on them. Where a
 * name-by-name copy is not enough, a private Core method does the generated copy and a public
 * wrapper returns null for null input. The wrapper then fills the remaining members by hand, by
 * parsing JSON, reading keyed agent settings or reading device twin properties. Device settings
 * map in both directions, and the two attribute lists decide which members cross each way.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using Newtonsoft.Json;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    #region DeviceInfoUi

    /// <summary>
    /// The generated copy fills DeviceInfoUi from same-named DeviceInfo members and renames ID to
    /// Id. Every target listed here is left untouched and keeps whatever DeviceInfoUi itself
    /// initializes it to. Info is among the listed targets because the public wrapper below fills
    /// it from JSON text.
    /// </summary>
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DexSignals))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DexDeviceConfigurationLookupStatus))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DeferredQualityUpdatesPauseExpirationUtc))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DriverMetrics))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.SystemProfile))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.GraphPermissionIssues))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.SslCertificateAssessments))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.SoftwareCommands))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.PlannedRebootUtc))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.FirewallStatus))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.ApnErrorMessage))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.IoTIsOnline))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.SecurityPolicyStatus))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.OneDriveStatus))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.PendingExecutions))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.IoTRaw))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.IoTConnectionMethod))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.IsScreenConnectAlerted))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.OrganizationLocationTimeZoneRaw))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.OrganizationLocationTimeZoneIana))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DuoAgent))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.AutopilotDevice))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.ManagedDevice))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.AutomationRuns))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.IoTReportedPrettyJson))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.IoTDesiredPrettyJson))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.ComputerManufacturer))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.MdmVendor))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DeviceSettings))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.Organization))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.ComputerSystemProduct))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DuoAgentVersionWarning))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.DeviceSettingsInheritanceSource))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.UpdateStatus))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.IoTTags))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.PsaTicketMappings))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.RawOrganizationLocationId))]
    [MapProperty(nameof(DeviceInfo.ID), nameof(DeviceInfoUi.Id))]
    [MapperIgnoreTarget(nameof(DeviceInfoUi.Info))]
    private static partial DeviceInfoUi ToDeviceInfoUiCore(DeviceInfo source);

    /// <summary>
    /// Public entry point for DeviceInfo. It returns null for a null source rather than passing
    /// null to the generated copy, then runs that copy and adds the parsed Info.
    /// </summary>
    public static DeviceInfoUi ToDeviceInfoUi(DeviceInfo source)
    {
        if (source is null)
            return null;
        // The generated copy must run first. Info is assigned afterwards on the object it returns,
        // because the copy skips Info.
        var info = ToDeviceInfoUiCore(source);
        // source.Info holds agent details as JSON text, which Newtonsoft parses into an
        // AgentInfoUi. The parse runs inside Safe, so what Info receives for null or malformed
        // text depends on Safe, not on this method.
        info.Info = Safe(() => JsonConvert.DeserializeObject<AgentInfoUi>(source.Info));
        return info;
    }

    #endregion DeviceInfoUi

    #region WinAgentSettingsUi

    /// <summary>
    /// Generates the plain copy of WinAgentSettings, mapping Type explicitly and skipping the
    /// listed targets. GeolocationEnabled, TelemetryEnabled, WarrantyInfoEnabled, GeolocationApiKey
    /// and WindowsPatchManagement are not listed, so this copy may set them from same-named source
    /// members. The wrapper keeps any Setting object that results and overwrites only its Value.
    /// </summary>
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.ReportUrl))]
    [MapProperty(nameof(WinAgentSettings.Type), nameof(WinAgentSettingsUi.Type))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.Value))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.ValueName))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.IsGroupPolicy))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.GroupPolicyKey))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.GroupPolicyValue))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.OutdatedAntivirusProducts))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.AgentProductSwitchPolicy))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.SelfEncryptingDriveAdministratorConfiguration))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.IntuneDeviceOwnershipEnabled))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.ScreenConnectIntegration))]
    [MapperIgnoreTarget(nameof(WinAgentSettingsUi.WsusServerUrl))]
    private static partial WinAgentSettingsUi ToWinAgentSettingsUiCore(WinAgentSettings source);

    /// <summary>
    /// Builds the UI view of agent settings in two steps: the generated copy, then eight Setting
    /// wrappers whose Value comes from the settings entry looked up by WinAgentSettingsKey. Returns
    /// null for a null source.
    /// </summary>
    public static WinAgentSettingsUi ToWinAgentSettingsUi(WinAgentSettings source)
    {
        if (source is null)
            return null;
        var info = ToWinAgentSettingsUiCore(source);
        // Each ??= must run before the matching Value assignment. It creates the Setting only when
        // none exists, because assigning Value through a null reference would throw
        // NullReferenceException outside the Safe call. An existing Setting is reused, so only its
        // Value changes.
        info.GeolocationEnabled ??= new Setting<bool>();
        // Boolean entries are read through BoolValue, and GetValueOrDefault turns a null BoolValue
        // into false. For example, BoolValue null gives Value false, and BoolValue true gives
        // true.
        info.GeolocationEnabled.Value = Safe(() => source[WinAgentSettingsKey.GeolocationEnabled].BoolValue.GetValueOrDefault());
        info.TelemetryEnabled ??= new Setting<bool>();
        info.TelemetryEnabled.Value = Safe(() => source[WinAgentSettingsKey.TelemetryEnabled].BoolValue.GetValueOrDefault());
        info.WarrantyInfoEnabled ??= new Setting<bool>();
        info.WarrantyInfoEnabled.Value = Safe(() => source[WinAgentSettingsKey.WarrantyInfoEnabled].BoolValue.GetValueOrDefault());
        info.GeolocationApiKey ??= new Setting<string>();
        // The API key comes from the entry's Value member, while WsusServerUrl below reads
        // StringValue instead.
        info.GeolocationApiKey.Value = Safe(() => source[WinAgentSettingsKey.GeolocationApiKey].Value);
        info.IntuneDeviceOwnershipEnabled ??= new Setting<bool>();
        // IntuneDeviceOwnershipEnabled, ScreenConnectIntegration and WsusServerUrl are excluded
        // from the generated copy. Their Setting objects therefore come only from the ??= here or
        // from WinAgentSettingsUi's own initializers.
        info.IntuneDeviceOwnershipEnabled.Value = Safe(() => source[WinAgentSettingsKey.IntuneDeviceOwnershipEnabled].BoolValue.GetValueOrDefault());
        info.ScreenConnectIntegration ??= new Setting<bool>();
        info.ScreenConnectIntegration.Value = Safe(() => source[WinAgentSettingsKey.ScreenConnectIntegration].BoolValue.GetValueOrDefault());
        info.WsusServerUrl ??= new Setting<string>();
        info.WsusServerUrl.Value = Safe(() => source[WinAgentSettingsKey.WsusServerUrl].StringValue);
        info.WindowsPatchManagement ??= new Setting<WindowsPatchManagementUi>();
        // Get<WindowsPatchManagementUi> reads the stored entry directly as the UI type, so no
        // server-side patch-management type is mapped in this method.
        info.WindowsPatchManagement.Value = Safe(() => source[WinAgentSettingsKey.WindowsPatchManagement].Get<WindowsPatchManagementUi>());
        return info;
    }

    #endregion WinAgentSettingsUi

    #region TrustedSiteUi

    /// <summary>
    /// Copies a trusted site by matching member names. Metadata on the source is marked ignored, so
    /// it is never read, and Mapperly does not report it as an unmapped source member.
    /// </summary>
    [MapperIgnoreSource(nameof(TrustedSite.Metadata))]
    public static partial TrustedSiteUi ToTrustedSiteUi(TrustedSite source);

    /// <summary>
    /// With no attributes, the generated body copies members purely by matching names.
    /// </summary>
    public static partial TrustedSiteZoneUi ToTrustedSiteZoneUi(TrustedSiteZone source);

    #endregion TrustedSiteUi

    #region DeviceAutoDeepDivePolicyUi

    /// <summary>
    /// PolicyNames is not filled by this copy and stays at whatever DeviceAutoDeepDivePolicyUi
    /// initializes it to.
    /// </summary>
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.PolicyNames))]
    public static partial DeviceAutoDeepDivePolicyUi ToDeviceAutoDeepDivePolicyUi(DeviceAutoDeepDivePolicy source);

    #endregion DeviceAutoDeepDivePolicyUi

    #region DeviceSettingsUi

    /// <summary>
    /// Server-to-UI copy of device settings. Only members that share a name with DeviceSettings and
    /// are absent from this list are copied. AdPass, the Vhd and activation members, the status,
    /// health and organization members, and the agent-setting flags such as GeolocationEnabled and
    /// WsusServerUrl are all left unset on the returned object.
    /// </summary>
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.AdPass))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WindowsProductKey))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.VhdProfilePath))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.VhdUsername))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.VhdPassword))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WindowsActivationRequestToken))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WindowsActivationInstallationId))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.NetworkComplianceState))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.NetworkComplianceLabel))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WifiAssociated))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WifiSsid))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WifiDns1))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WifiDns2))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WifiHasSafeDns))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.VpnIpSecConnectionStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WifiBlockedAccessPoints))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WifiMonitoredSsids))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.PreviousHighSeverityDexRunHours))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DefaultBrowserStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DefaultMailAppStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.AgentInstallStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.AgentSource))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.AutomaticMaintenanceStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WinUpdateLastResultSource))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WinUpdateResultUpdatedAtUtc))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DcomIssueCount))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.VssErrors))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.PreviousCleanupRunSummary))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.PreviousCleanupRunCurrentOutcome))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.PreviousCleanupRunCurrentSize))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.PreviousCleanupRunDateFinished))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.PreviousModuleRunCompleted))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.InstalledCAsStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.InstalledVPNs))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.InstalledUnlicensedSuites))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.QualityAggregateCurrentStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.QualityAggregateHistoryStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.KnownFreeOtherUpdatesInstalled))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.TimedOutDiskCommands))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DisksIncludingReadOnly))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.SecurityStatusAgreement))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.SecurityStatusWindowsSecurity))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.SecurityStatusOsSecurity))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.SecurityStatusOther))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.SecurityProductIssuesString))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.HealthStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DeviceHealthDetails))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DeviceHealthScripts))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DeviceHealthRuns))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.QueryWindowsRegistraryKeyResult))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.ThermalStatus))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.ScreenConnectEventConfig))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.FreeSpaceDrives))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.ResourceUsage))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DeviceDexPolicyUi))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.DeviceDexPolicyHistory))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.OrganizationMatchesById))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.OrganizationEntity))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.OrganizationLocation))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.SGroupsAvailableToInherit))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.AutomationSchedulesDeviceHasVersion))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.GeolocationEnabled))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.TelemetryEnabled))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WarrantyInfoEnabled))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.GeolocationApiKey))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WindowsPatchManagement))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.AutopilotDevice))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.ManagedDevice))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.IntuneDeviceOwnershipEnabled))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.ScreenConnectIntegration))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.WsusServerUrl))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.CompanyPortalEvents))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.Notes))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.SecuritySelfHealingMetadata))]
    [MapperIgnoreTarget(nameof(DeviceSettingsUi.AutoDeepDiveAgentPolicyOverride))]
    public static partial DeviceSettingsUi ToDeviceSettingsUi(DeviceSettings source);

    /// <summary>
    /// UI-to-server copy, the reverse of ToDeviceSettingsUi. It ignores as sources the same members
    /// the forward method ignores as targets, except AdPass, which appears only in the forward
    /// list. AdPass is therefore the one member of that list this method copies back, provided
    /// DeviceSettings has a same-named member. A new member meant to stay on one side needs an
    /// entry in both lists to be skipped in both directions.
    /// </summary>
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WindowsProductKey))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.VhdProfilePath))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.VhdUsername))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.VhdPassword))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WindowsActivationRequestToken))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WindowsActivationInstallationId))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.NetworkComplianceState))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.NetworkComplianceLabel))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WifiAssociated))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WifiSsid))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WifiDns1))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WifiDns2))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WifiHasSafeDns))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.VpnIpSecConnectionStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WifiBlockedAccessPoints))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WifiMonitoredSsids))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.PreviousHighSeverityDexRunHours))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DefaultBrowserStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DefaultMailAppStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.AgentInstallStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.AgentSource))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.AutomaticMaintenanceStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WinUpdateLastResultSource))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WinUpdateResultUpdatedAtUtc))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DcomIssueCount))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.VssErrors))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.PreviousCleanupRunSummary))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.PreviousCleanupRunCurrentOutcome))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.PreviousCleanupRunCurrentSize))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.PreviousCleanupRunDateFinished))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.PreviousModuleRunCompleted))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.InstalledCAsStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.InstalledVPNs))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.InstalledUnlicensedSuites))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.QualityAggregateCurrentStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.QualityAggregateHistoryStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.KnownFreeOtherUpdatesInstalled))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.TimedOutDiskCommands))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DisksIncludingReadOnly))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.SecurityStatusAgreement))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.SecurityStatusWindowsSecurity))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.SecurityStatusOsSecurity))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.SecurityStatusOther))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.SecurityProductIssuesString))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.HealthStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DeviceHealthDetails))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DeviceHealthScripts))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DeviceHealthRuns))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.QueryWindowsRegistraryKeyResult))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.ThermalStatus))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.ScreenConnectEventConfig))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.FreeSpaceDrives))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.ResourceUsage))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DeviceDexPolicyUi))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.DeviceDexPolicyHistory))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.OrganizationMatchesById))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.OrganizationEntity))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.OrganizationLocation))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.SGroupsAvailableToInherit))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.AutomationSchedulesDeviceHasVersion))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.GeolocationEnabled))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.TelemetryEnabled))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WarrantyInfoEnabled))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.GeolocationApiKey))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WindowsPatchManagement))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.AutopilotDevice))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.ManagedDevice))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.IntuneDeviceOwnershipEnabled))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.ScreenConnectIntegration))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.WsusServerUrl))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.CompanyPortalEvents))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.Notes))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.SecuritySelfHealingMetadata))]
    [MapperIgnoreSource(nameof(DeviceSettingsUi.AutoDeepDiveAgentPolicyOverride))]
    public static partial DeviceSettings ToDeviceSettings(DeviceSettingsUi source);

    #endregion DeviceSettingsUi

    #region FirewallStatusUi

    /// <summary>
    /// Maps the firewall section of DeviceInfo. Its three network flags go to the Reported members,
    /// and the Desired members, IsFlowEnabled, Device, Id, DeviceId, CreatedOnUtc, Flow and FlowId
    /// stay unset. As an extension method it can be called on the firewall object directly, and the
    /// DeviceTwin overload below with the same name is chosen by argument type.
    /// </summary>
    [MapProperty(nameof(DeviceInfo_Firewall.IsDomainNetworksEnabled), nameof(FirewallStatusUi.IsDomainNetworksEnabledReported))]
    [MapProperty(nameof(DeviceInfo_Firewall.IsHomeOrWorkNetworksEnabled), nameof(FirewallStatusUi.IsHomeOrWorkNetworksEnabledReported))]
    [MapProperty(nameof(DeviceInfo_Firewall.IsPublicNetworksEnabled), nameof(FirewallStatusUi.IsPublicNetworksEnabledReported))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsDomainNetworksEnabledDesired))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsHomeOrWorkNetworksEnabledDesired))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsPublicNetworksEnabledDesired))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsFlowEnabled))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.Device))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.Id))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.DeviceId))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.CreatedOnUtc))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.Flow))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.FlowId))]
    public static partial FirewallStatusUi ToFirewallStatusUi(this DeviceInfo_Firewall source);

    /// <summary>
    /// Generated part of the DeviceTwin overload. It excludes all six reported and desired flags so
    /// the wrapper below can set them from twin properties. It also excludes the same identity,
    /// device and flow members as the DeviceInfo_Firewall overload.
    /// </summary>
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsDomainNetworksEnabledReported))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsDomainNetworksEnabledDesired))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsHomeOrWorkNetworksEnabledReported))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsHomeOrWorkNetworksEnabledDesired))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsPublicNetworksEnabledReported))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsPublicNetworksEnabledDesired))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.IsFlowEnabled))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.Device))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.Id))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.DeviceId))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.CreatedOnUtc))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.Flow))]
    [MapperIgnoreTarget(nameof(FirewallStatusUi.FlowId))]
    private static partial FirewallStatusUi ToFirewallStatusUiCore(DeviceTwin source);

    /// <summary>
    /// Reads firewall state from an Azure IoT device twin. Reported properties come from the
    /// device, and desired properties are the values requested for it. Each network type uses the
    /// same property name in both sections, read once through GetReportedProperty and once through
    /// GetDesiredProperty. Returns null for a null twin.
    /// </summary>
    public static FirewallStatusUi ToFirewallStatusUi(this DeviceTwin source)
    {
        if (source is null)
            return null;
        // The generated copy fills only members that share a name with DeviceTwin and are not
        // excluded. The six flags are then set on the object it returns.
        var fw = ToFirewallStatusUiCore(source);
        // ConvertToNullableBool turns the raw property into a bool?. The domain flags and all
        // three desired flags store that result as it comes back, null included.
        fw.IsDomainNetworksEnabledReported = Safe(() => ConvertToNullableBool(source.GetReportedProperty("FirewallDomainNetworksStatus")));
        fw.IsDomainNetworksEnabledDesired = Safe(() => ConvertToNullableBool(source.GetDesiredProperty("FirewallDomainNetworksStatus")));
        // For this flag and the public reported flag, ?? false inside the Safe call replaces a
        // null conversion with false. For example, a null from ConvertToNullableBool gives false,
        // and true stays true.
        fw.IsHomeOrWorkNetworksEnabledReported = Safe(() => ConvertToNullableBool(source.GetReportedProperty("FirewallPrivateNetworksStatus")) ?? false);
        // The twin names the private network type FirewallPrivateNetworksStatus, and its values
        // land in the HomeOrWork members.
        fw.IsHomeOrWorkNetworksEnabledDesired = Safe(() => ConvertToNullableBool(source.GetDesiredProperty("FirewallPrivateNetworksStatus")));
        fw.IsPublicNetworksEnabledReported = Safe(() => ConvertToNullableBool(source.GetReportedProperty("FirewallPublicNetworksStatus")) ?? false);
        fw.IsPublicNetworksEnabledDesired = Safe(() => ConvertToNullableBool(source.GetDesiredProperty("FirewallPublicNetworksStatus")));
        return fw;
    }

    #endregion FirewallStatusUi
}
