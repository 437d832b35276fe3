/*
 * Converts Windows-agent server objects (organization device settings, patch management, userless
 * credentials, local groups and users, telemetry and device health) into the portal's UI DTOs, and
 * converts local groups and local users back the other way. Mapperly generates the bodies of the
 * partial methods from their attributes, which list the members that are not matched by name.
 * Where a UI field has no direct counterpart, a private generated Core method does the bulk copy.
 * A public hand-written wrapper checks for null, calls the Core method, then sets the skipped
 * fields through Safe. The local-user password flags are inverted going to the UI and inverted
 * again coming back, so the two local-user wrappers must stay mirror images.
 */
namespace TalleRex.Core.WebPortal.Server.Mapper;

using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using Riok.Mapperly.Abstractions;

public static partial class WebMapper
{
    /// <summary>
    /// Generated bulk copy for the settings. CloudUpdateSettings and the identity fields are not
    /// read, and the cloud-update targets are not written here. The wrapper below fills the
    /// deferral, deadline, grace-period and paused fields from CloudUpdateSettings. A new target
    /// property with no matching source needs either an ignore here or a value set in the wrapper,
    /// or Mapperly reports it as unmapped.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.OrganizationDeviceSettings.CloudUpdateSettings))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.OrganizationDeviceSettings.Id))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.OrganizationDeviceSettings.OrganizationUnitId))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.OrganizationDeviceSettings.FleetDefaultId))]
    [MapperIgnoreTarget(nameof(OrganizationDeviceSettingsUi.CloudUpdatesEnabled))]
    [MapperIgnoreTarget(nameof(OrganizationDeviceSettingsUi.DisableCloudUpdatesPause))]
    [MapperIgnoreTarget(nameof(OrganizationDeviceSettingsUi.QualityUpdatesDeferralPeriodInDays))]
    [MapperIgnoreTarget(nameof(OrganizationDeviceSettingsUi.DeadlineForQualityUpdatesInDays))]
    [MapperIgnoreTarget(nameof(OrganizationDeviceSettingsUi.DeadlineGracePeriodInDays))]
    [MapperIgnoreTarget(nameof(OrganizationDeviceSettingsUi.QualityUpdatesPaused))]
    private static partial OrganizationDeviceSettingsUi? ToOrganizationDeviceSettingsUiCore(EnterpriseServer.Base.WindowsAgent.Base.OrganizationDeviceSettings? source);

    /// <summary>
    /// Extension entry point: returns null for null input, otherwise the generated copy plus four
    /// cloud-update values that Safe computes from the nested CloudUpdateSettings object.
    /// </summary>
    public static OrganizationDeviceSettingsUi? ToOrganizationDeviceSettingsUi(this EnterpriseServer.Base.WindowsAgent.Base.OrganizationDeviceSettings? source)
    {
        // Returning early keeps null away from the Core call, so target can be dereferenced below
        // without a check.
        if (source == null)
        {
            return null;
        }

        var target = ToOrganizationDeviceSettingsUiCore(source);
        // The null-conditional access plus ?? 0 means a device with no CloudUpdateSettings gets 0
        // here and in the two deadline fields. For example, CloudUpdateSettings = null gives 0 for
        // the deferral period.
        target.QualityUpdatesDeferralPeriodInDays = Safe(() => source.CloudUpdateSettings?.QualityUpdatesDeferralPeriodInDays ?? 0);
        target.DeadlineForQualityUpdatesInDays = Safe(() => source.CloudUpdateSettings?.DeadlineForQualityUpdatesInDays ?? 0);
        target.DeadlineGracePeriodInDays = Safe(() => source.CloudUpdateSettings?.DeadlineGracePeriodInDays ?? 0);
        // Comparing the nullable result with true turns a missing CloudUpdateSettings (null) into
        // false, and only an explicit true becomes true.
        target.QualityUpdatesPaused = Safe(() => source.CloudUpdateSettings?.QualityUpdatesPaused == true);
        return target;
    }

    /// <summary>
    /// Straight generated mapping with no wrapper. Every listed target, including
    /// WindowsUpdateMASSettings, is never written by this method, so each keeps whatever value the
    /// new UI object starts with. The listed source fields (identifiers, dates and the approval
    /// data for excluded and prioritized updates) are not copied.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.Windows_Update_MAS_Settings))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.DeviceId))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.Id))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.LastUpdate))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.UpdateDefinitionDate))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.DateIgnored))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.ExcludedApprovalState))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.ExcludedApprovedBy))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.ExcludedApprovedDate))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.ExcludedReason))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.PrioritizeUpdatesApprovalState))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.PrioritizeUpdatesApprovedBy))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.PrioritizeUpdatesApprovedDate))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement.PrioritizeUpdatesReason))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.WindowsUpdateMASSettings))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.DefaultOrganization_InstallClionSoftwareUpdatesAutomatically))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.PatchJournal))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.PatchSourceSynchronizationIntervalInHours))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.PerformPreinstallationUpdateOfPatchAgent))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.UpdateWindowsPatchAgentType))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.OnLastMASUpdateDeploymentMode))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.OnlyInstallSupportedTokens))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.OnlyInstallDifferencialUpdatesWhenPossible))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.DeliveryOptimizationMaximumDownloadBandwidth))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.DeliveryOptimizationDownloadMode))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.NomadModeDiscovery))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.InBusinessHourMaintenanceWindow))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.BusinessHourMaintenanceWindowDuration))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.BusinessHourMaintenanceWindowMaintenanceAutoTrigger))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.SendNotificationWhenUpdatesAreInstalledAndRequireRestart))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.InstallScriptRequestPowerShellRunAs))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.InstallOptionalUpdates))]
    [MapperIgnoreTarget(nameof(WindowsPatchManagementUi.SkipImmediateInstallationOfNewPatchesWhenDeviceIsOnBatteryIfBatteryBelow))]
    public static partial WindowsPatchManagementUi? ToWindowsPatchManagementUi(EnterpriseServer.Base.WindowsAgent.Base.WindowsPatchManagement? source);

    /// <summary>
    /// Copies the credential fields that are not listed. Identifiers, opt-in and kiosk flags, app
    /// paths, SessionEncryptionKey, the blacklist flag and the last connection time are not carried
    /// into the UI object. PassKey on the result is never set by this mapping.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.Id))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.DeviceId))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.Optin))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.Kiosk))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.UserlessAppPath))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.UserlessAppPath32))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.SessionEncryptionKey))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.SessionBlacklisted))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials.LastSuccessfulConnectionTime))]
    [MapperIgnoreTarget(nameof(DeviceUserlessCredentialsUi.PassKey))]
    public static partial DeviceUserlessCredentialsUi? ToDeviceUserlessCredentialsUi(EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials? source);

    /// <summary>
    /// SID is renamed to SecurityIdentifier on the UI side. Organization unit, LocalAccount and
    /// IsOnline are dropped.
    /// </summary>
    [MapProperty(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.SID), nameof(DeviceLocalGroupUi.SecurityIdentifier))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.OrganizationUnitId))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.LocalAccount))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.IsOnline))]
    public static partial DeviceLocalGroupUi? ToDeviceLocalGroupUi(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup? source);

    /// <summary>
    /// Reverse of ToDeviceLocalGroupUi, using the same rename in the other direction.
    /// OrganizationUnitId, LocalAccount and IsOnline are never written, so a group built here keeps
    /// their initial values, and a UI round trip does not restore them.
    /// </summary>
    [MapProperty(nameof(DeviceLocalGroupUi.SecurityIdentifier), nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.SID))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.OrganizationUnitId))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.LocalAccount))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.IsOnline))]
    public static partial EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup? ToDeviceLocalGroup(DeviceLocalGroupUi? source);

    /// <summary>
    /// Slimmer row shape for lists: besides the fields the UI mapping drops, Domain and SID are
    /// also left out, so a row cannot be mapped back to identify the group by SID.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.OrganizationUnitId))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.Domain))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.SID))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.LocalAccount))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup.IsOnline))]
    public static partial DeviceLocalGroupRow? ToDeviceLocalGroupRow(EnterpriseServer.Base.WindowsAgent.DeviceLocalGroup? source);

    /// <summary>
    /// List-item shape that keeps only the fields not listed here. SID, domain, password and
    /// lockout state, login and update times, status and online state are all dropped.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.SID))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Domain))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.FullName))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Description))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.PasswordChangeable))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.PasswordExpired))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.PasswordExpires))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Disabled))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Lockout))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.LastLogin))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.LastPasswordSet))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.LastUpdate))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Status))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.LocalAccount))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.IsOnline))]
    public static partial DeviceLocalUserListItem? ToDeviceLocalUserListItem(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser? source);

    /// <summary>
    /// Generated part of the user UI mapping. PasswordChangeable and PasswordExpires are not copied
    /// because the UI shows them as negated flags, and the wrapper below sets those.
    /// OrganizationUnitId is dropped.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.PasswordChangeable))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.PasswordExpires))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.OrganizationUnitId))]
    [MapperIgnoreTarget(nameof(DeviceLocalUserUi.UseCannotChangePassword))]
    [MapperIgnoreTarget(nameof(DeviceLocalUserUi.PasswordNeverExpires))]
    private static partial DeviceLocalUserUi? ToDeviceLocalUserUiCore(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser? source);

    /// <summary>
    /// Returns null for null input, otherwise the generated copy plus the two negated password
    /// flags.
    /// </summary>
    public static DeviceLocalUserUi? ToDeviceLocalUserUi(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser? source)
    {
        // Guards the Core call so target is never null when the flags are assigned.
        if (source == null)
        {
            return null;
        }

        var target = ToDeviceLocalUserUiCore(source);
        // Negation maps the server's positive flag to the UI wording. PasswordChangeable = true
        // gives UseCannotChangePassword = false, and PasswordExpires = false gives
        // PasswordNeverExpires = true.
        target.UseCannotChangePassword = Safe(() => !source.PasswordChangeable);
        target.PasswordNeverExpires = Safe(() => !source.PasswordExpires);
        return target;
    }

    /// <summary>
    /// Builds the update request from the UI object. The display and status fields (name, caption,
    /// domain, login and password-set times, status, LocalAccount, lockout, online) are neither
    /// read nor written, so the request carries only the remaining editable fields. The two negated
    /// UI flags are skipped here and converted back in the wrapper.
    /// </summary>
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.UseCannotChangePassword))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.PasswordNeverExpires))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.Name))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.Caption))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.Domain))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.LastLogin))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.LastPasswordSet))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.Status))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.LocalAccount))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.Lockout))]
    [MapperIgnoreSource(nameof(DeviceLocalUserUi.IsOnline))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.OrganizationUnitId))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Name))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Caption))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Domain))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.LastLogin))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.LastPasswordSet))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Status))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.LocalAccount))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.Lockout))]
    [MapperIgnoreTarget(nameof(EnterpriseServer.Base.WindowsAgent.DeviceLocalUser.IsOnline))]
    private static partial EnterpriseServer.Base.WindowsAgent.DeviceLocalUserToUpdate? ToDeviceLocalUserToUpdateCore(DeviceLocalUserUi? source);

    /// <summary>
    /// Inverse of ToDeviceLocalUserUi for edits. It returns null for null input, otherwise the
    /// generated copy with the password flags negated back to the server's meaning.
    /// </summary>
    public static EnterpriseServer.Base.WindowsAgent.DeviceLocalUserToUpdate? ToDeviceLocalUserToUpdate(DeviceLocalUserUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var target = ToDeviceLocalUserToUpdateCore(source);
        // Undoes the negation from ToDeviceLocalUserUi. UseCannotChangePassword = false gives
        // PasswordChangeable = true, so an unedited user round-trips to its original values.
        target.PasswordChangeable = Safe(() => !source.UseCannotChangePassword);
        target.PasswordExpires = Safe(() => !source.PasswordNeverExpires);
        return target;
    }

    /// <summary>
    /// Telemetry and its nested info types map by matching member names. Mapperly uses a declared
    /// method for a type pair wherever that pair appears inside another mapping of this class.
    /// </summary>
    public static partial TelemetryInfoUi? ToTelemetryInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo? source);

    public static partial CpuInfoUi? ToCpuInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.CpuInfo? source);

    public static partial MemoryInfoUi? ToMemoryInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.MemoryInfo? source);

    public static partial PagingFileInfoUi? ToPagingFileInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.PagingFileInfo? source);

    public static partial DriveInfoUi? ToDriveInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.DriveInfo? source);

    public static partial NetworkInfoUi? ToNetworkInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.NetworkInfo? source);

    public static partial GpuInfoUi? ToGpuInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.GpuInfo? source);

    public static partial WifiSignalInfoUi? ToWifiSignalInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.WifiSignalInfo? source);

    public static partial DiskQueueInfoUi? ToDiskQueueInfoUi(EnterpriseServer.Base.WindowsAgent.TelemetryInfo.DiskQueueInfo? source);

    /// <summary>
    /// Enum conversions return a value, not null, because their sources are non-nullable enums.
    /// </summary>
    public static partial DexBandUi ToDexBandUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexBand source);

    /// <summary>
    /// ByValue converts through the underlying numeric value, so a DexReason with value 3 becomes
    /// the DexReasonUi with value 3 even if the member names differ.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial DexReasonUi ToDexReasonUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexReason source);

    public static partial DexRollupIssueUi ToDexRollupIssueUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexRollupIssue source);

    public static partial CloudUpdateReadinessUi ToCloudUpdateReadinessUi(EnterpriseServer.Base.WindowsAgent.CloudUpdateReadiness source);

    public static partial CloudUpdateReadinessReasonsUi ToCloudUpdateReadinessReasonsUi(EnterpriseServer.Base.WindowsAgent.CloudUpdateReadinessReasons source);

    public static partial CloudUpdateModeEnumUi ToCloudUpdateModeEnumUi(EnterpriseServer.Base.WindowsAgent.Base.CloudUpdateModeEnum source);

    public static partial NetworkAdapterConnectionTypeEnumUi ToNetworkAdapterConnectionTypeEnumUi(EnterpriseServer.Base.WindowsAgent.Infos.NetworkAdapterConnectionTypeEnum source);

    /// <summary>
    /// With the Source strategy, every member of DeviceStatsRollup must find a target, so adding a
    /// rollup field without a matching UI field makes Mapperly report it.
    /// </summary>
    [MapperRequiredMapping(RequiredMappingStrategy.Source)]
    public static partial DeviceStatsUi? ToDeviceStatsUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsRollup? source);

    public static partial DeviceStatsMetaUi? ToDeviceStatsMetaUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsMeta? source);

    /// <summary>
    /// With the Target strategy, every member of DexScoreResultUi must be filled. The two
    /// max-component source fields are excluded from the copy.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexScoreResult.ComponentsMaxByAgentTaskVersion))]
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexScoreResult.ComponentsMaxLegacy))]
    [MapperRequiredMapping(RequiredMappingStrategy.Target)]
    public static partial DexScoreResultUi? ToDexScoreResultUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexScoreResult? source);

    /// <summary>
    /// Plain name-matched copies of the score components and issue details, returning null for null
    /// input.
    /// </summary>
    public static partial DexScoreComponentsUi? ToDexScoreComponentsUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexScoreComponents? source);

    public static partial DexIssueDetailUi? ToDexIssueDetailUi(EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexIssueDetail? source);
}
