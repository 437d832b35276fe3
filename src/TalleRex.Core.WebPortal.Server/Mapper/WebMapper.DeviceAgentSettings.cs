/*
 * Declares compile-time mappings, generated by Mapperly, between the portal's UI DTOs for device
 * agent settings and the EnterpriseServer agent types. Most come as to/from pairs, so a settings
 * object can be sent to the UI and come back. Every method is a partial declaration, and the
 * generator writes its body by matching member names. MapProperty attributes name a source member
 * and a target member, and Use sends a member through a chosen conversion method. Methods whose
 * parameter has `this` are extension methods called on the source object. The others, including
 * the enum converters that other mappings refer to, are called as WebMapper.Method(source).
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using Riok.Mapperly.Abstractions;
using CoreDevices = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using DeviceHealth = TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using SettingsDto = TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Compile-time source-generated mapper between EnterpriseServer DTOs and
/// portal UI DTOs.
///
/// Some platform enums (TaskScheduleTypeUi, DeviceFilterStatusUi, DexBandUi)
/// share int values with their EnterpriseServer counterparts but are
/// nominally distinct types, so enum mapping methods are declared explicitly below.
///
/// Nullable OrgItemId/Deleted/OrganizationLocationId on EnterpriseServer
/// DevicesFilter are populated from the non-nullable int OrgItemId/OrganizationLocationId
/// and non-nullable bool Deleted flags of the UI DeviceTablePagedFilter.
/// </summary>
public static partial class WebMapper
{
    /// <summary>
    /// Maps application info reported by the agent into the settings UI shape. Each attribute lists
    /// the source member first and the target member second; here both pin AppVersion and
    /// LoadedUsers to members of the same name.
    /// </summary>
    [MapProperty(nameof(ApplicationDeviceInfo.AppVersion), nameof(SettingsDto.ApplicationDeviceUi.AppVersion))]
    [MapProperty(nameof(ApplicationDeviceInfo.LoadedUsers), nameof(SettingsDto.ApplicationDeviceUi.LoadedUsers))]
    public static partial SettingsDto.ApplicationDeviceUi ToApplicationDeviceUi(
        ApplicationDeviceInfo source);

    /// <summary>
    /// Reverse of ToApplicationDeviceUi, with the attribute arguments swapped so that the UI
    /// members are now the source.
    /// </summary>
    [MapProperty(nameof(SettingsDto.ApplicationDeviceUi.AppVersion), nameof(ApplicationDeviceInfo.AppVersion))]
    [MapProperty(nameof(SettingsDto.ApplicationDeviceUi.LoadedUsers), nameof(ApplicationDeviceInfo.LoadedUsers))]
    public static partial ApplicationDeviceInfo ToApplicationDeviceInfo(
        SettingsDto.ApplicationDeviceUi source);

    /// <summary>
    /// An extension method, so callers write ui.ToCleanupSettings(); ToCleanupSettingsUi below is
    /// its inverse.
    /// </summary>
    public static partial CleanupSettings ToCleanupSettings(
        this CoreDevices.CleanupSettingsUi source);

    public static partial CoreDevices.CleanupSettingsUi ToCleanupSettingsUi(
        this CleanupSettings source);

    /// <summary>
    /// A plain static method rather than an extension, so it is called as
    /// WebMapper.ToTaskScheduleType(value); ToTaskScheduleTypeUi is its inverse.
    /// </summary>
    public static partial TaskScheduleType ToTaskScheduleType(
        CoreDevices.TaskScheduleTypeUi source);

    public static partial CoreDevices.TaskScheduleTypeUi ToTaskScheduleTypeUi(
        TaskScheduleType source);

    public static partial DeviceActiveUsersHistoryItem ToDeviceActiveUsersHistoryItem(
        CoreDevices.DeviceActiveUsersHistoryItemUi source);

    public static partial CoreDevices.DeviceActiveUsersHistoryItemUi ToDeviceActiveUsersHistoryItemUi(
        DeviceActiveUsersHistoryItem source);

    /// <summary>
    /// One-way only: Azure AD managed device info is turned into the UI record, and no reverse
    /// mapping is declared here.
    /// </summary>
    public static partial CoreDevices.ManagedDeviceUi ToManagedDeviceUi(
        TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.ManagedDeviceInfo source);

    /// <summary>
    /// One-way enum conversion, named through Use by the FilterStatus mapping in
    /// ToUnmanagedDevicesFilterPaged.
    /// </summary>
    public static partial DeviceFilterStatus ToDeviceFilterStatus(
        CoreDevices.DeviceFilterStatusUi source);

    /// <summary>
    /// One-way conversion from the UI DEX band to the DexBand enum in the device health namespace.
    /// </summary>
    public static partial DeviceHealth.DexBand ToDexBand(
        CoreDevices.DexBandUi source);

    /// <summary>
    /// Builds the server's paged query for unmanaged devices from the UI filter. ShowMdm and
    /// ShowMobile are copied by name, while FilterStatus goes through ToDeviceFilterStatus, so the
    /// status reaches the server as the server-side enum.
    /// </summary>
    [MapProperty(nameof(CoreDevices.UnmanagedDeviceTablePagedFilterUi.ShowMdm),
        nameof(UnmanagedDevicesFilterPaged.ShowMdm))]
    [MapProperty(nameof(CoreDevices.UnmanagedDeviceTablePagedFilterUi.ShowMobile),
        nameof(UnmanagedDevicesFilterPaged.ShowMobile))]
    [MapProperty(nameof(CoreDevices.UnmanagedDeviceTablePagedFilterUi.FilterStatus),
        nameof(UnmanagedDevicesFilterPaged.FilterStatus), Use = nameof(ToDeviceFilterStatus))]
    public static partial UnmanagedDevicesFilterPaged ToUnmanagedDevicesFilterPaged(
        this CoreDevices.UnmanagedDeviceTablePagedFilterUi source);

    /// <summary>
    /// Schedule objects map in both directions with this pair, matching members by name with no
    /// attribute overrides.
    /// </summary>
    public static partial TaskSchedule ToTaskSchedule(
        CoreDevices.TaskScheduleUi source);

    public static partial CoreDevices.TaskScheduleUi ToTaskScheduleUi(
        TaskSchedule source);

    /// <summary>
    /// Winget and firewall settings follow the same pattern of paired extension methods, one for
    /// each direction.
    /// </summary>
    public static partial WingetSettings ToWingetSettings(
        this CoreDevices.WingetSettingsUi source);

    public static partial CoreDevices.WingetSettingsUi ToWingetSettingsUi(
        this WingetSettings source);

    public static partial FirewallSettings ToFirewallSettings(
        this CoreDevices.FirewallSettingsUi source);

    public static partial CoreDevices.FirewallSettingsUi ToFirewallSettingsUi(
        this FirewallSettings source);

    /// <summary>
    /// The UI-to-server direction copies ProcessRing and ProcessRingHealthBandThreshold, and unlike
    /// the reverse method it names no Use method for the threshold.
    /// </summary>
    [MapProperty(nameof(CoreDevices.DiagnosticsSettingsUi.ProcessRing),
        nameof(DiagnosticsSettings.ProcessRing))]
    [MapProperty(nameof(CoreDevices.DiagnosticsSettingsUi.ProcessRingHealthBandThreshold),
        nameof(DiagnosticsSettings.ProcessRingHealthBandThreshold))]
    public static partial DiagnosticsSettings ToDiagnosticsSettings(
        this CoreDevices.DiagnosticsSettingsUi source);

    /// <summary>
    /// The server-to-UI direction converts the threshold through ToDexBandUi, so any change to
    /// DexBand values has to be matched in that converter.
    /// </summary>
    [MapProperty(nameof(DiagnosticsSettings.ProcessRing),
        nameof(CoreDevices.DiagnosticsSettingsUi.ProcessRing))]
    [MapProperty(nameof(DiagnosticsSettings.ProcessRingHealthBandThreshold),
        nameof(CoreDevices.DiagnosticsSettingsUi.ProcessRingHealthBandThreshold), Use = nameof(ToDexBandUi))]
    public static partial CoreDevices.DiagnosticsSettingsUi ToDiagnosticsSettingsUi(
        this DiagnosticsSettings source);

    /// <summary>
    /// One-way: a diagnostic profile recommendation is only converted for display.
    /// </summary>
    public static partial CoreDevices.DiagnosticProfileRecommendationUi ToDiagnosticProfileRecommendationUi(
        TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticProfileRecommendation source);

    /// <summary>
    /// Loaded-user entries convert in both directions with this pair of plain static methods.
    /// </summary>
    public static partial DeviceLoadedUserInfo ToDeviceLoadedUserInfo(
        CoreDevices.AgentSettings.LoadedUserUi source);

    public static partial CoreDevices.AgentSettings.LoadedUserUi ToLoadedUserUi(
        DeviceLoadedUserInfo source);

    /// <summary>
    /// Intune setting dependency records map both ways by member name, with no attribute overrides.
    /// </summary>
    public static partial CoreDevices.IntuneSettingDependencyUi ToIntuneSettingDependencyUi(
        IntuneSettingDependency source);

    public static partial IntuneSettingDependency ToIntuneSettingDependency(
        CoreDevices.IntuneSettingDependencyUi source);
}
