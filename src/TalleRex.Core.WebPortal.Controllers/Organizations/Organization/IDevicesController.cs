namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
    using AgentSettings = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

    /// <summary>
    /// Actions of the WebPortal server's DevicesController, called by the client through its proxy.
    /// </summary>
    public interface IDevicesController
    {
        Task<OrgEntitiesUi[]> GetAllOrgDevices(int[] orgItemIds);

        Task<int> GetOrgDevicesCount(int orgItemId);

        Task<DeviceFiltersModel> GetDevicesFilters(DeviceTablePagedFilter filter);

        Task<DeviceFiltersModel> GetDevicesStatusCount(DeviceTablePagedFilter filter);

        Task<TablePagedDataUi<DeviceRow>> GetDevicesPaged(DeviceTablePagedFilter filter);

        Task<TablePagedDataUi<SettingsPageDeviceRow>> GetSettingsPageDevicesPaged(DeviceTablePagedFilter filter);

        Task<string?> GetLatestAgentVersionNumber();

        Task SetFriendlyName(int deviceId, string? friendlyName);

        Task<byte[]?> GenerateMissingUpdatesReportFile(int orgItemId, int packageId, string? directory, string? fileName);

        Task<byte[]?> GenerateDevicesSoftwareReportFile(int orgItemId, int packageId, string? directory, string? fileName);

        Task<byte[]?> GenerateDevicesLocalUsersReportExcel(int orgItemId);

        Task<byte[]?> GenerateUnknownLocationsDevicesReportFile(int orgItemId, int packageId, string? directory, string? fileName);

        Task<byte[]?> GenerateDevicesReportFile(int orgItemId, int packageId, string? directory, string? fileName, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation);

        Task<DeviceUserlessCredentialsUi?> GetUserlessKey(int itemId);

        Task RenewUserlessKey(int orgItemId, UserlessKeyLifetimeUi lifetime);

        Task<string?> GetDownloadAgentUrl();

        Task<int> RebootDevice(int deviceId);

        Task<int> ResetAipSettings(int deviceId);

        Task RunWindowsDiskCleanup(int deviceId);

        Task SendLogs(string email, int deviceId, DiagnosticCollectionProfileUi profile, bool generateDiagnosis, string? complaint, int? ticketId);

        Task<DiagnosticProfileRecommendationUi> GetRecommendedDiagnosticProfile(int deviceId, string? complaint);

        Task<DeviceDiagnosisUi?> GetLatestDiagnosis(int bundleId);

        Task<DeviceDiagnosisUi> RunDiagnosis(int bundleId, string? complaint, int? ticketId);

        Task<DiagnosticSignatureFleetUi?> GetDiagnosticSignatureFleet(string signature, int days, int? orgItemId);

        Task<DeviceProcessRingInfoUi?> GetDeviceProcessRing(int deviceId);

        Task<DeviceTicketInfoUi[]> GetDeviceTickets(int deviceId, bool refresh);

        Task<DiagnosticBundleTimelineUi?> GetDiagnosisTimeline(int bundleId);

        Task<DiagnosticBundleArtifactUi?> GetBundleArtifact(int bundleId, string path);

        Task<bool> DeleteDiagnosis(int analysisId);

        Task<bool> DeleteDiagnosticBundle(int bundleId);

        Task<DiagnosisFeedbackUi[]> GetDiagnosisFeedback(int analysisId);

        Task<DiagnosisFeedbackUi?> SubmitDiagnosisFeedback(int analysisId, DiagnosisFeedbackVerdictUi verdict, string? actualCause);

        Task ReinstallScreenConnectClient(int deviceId);

        Task UnmapDrives(int deviceId);

        Task RemapDrives(int deviceId);

        Task<int> InstallUpdates(int deviceId);

        Task<int> HideWindowsUpdate(int deviceId, string updateTitle);

        Task RemediateWindowsUpdate(int deviceId);

        Task RebuildWmiRepository(int deviceId);

        Task RecheckCloudUpdateStatus(int deviceId);

        Task<int> SendDeleteDeviceCommand(int deviceId);

        Task<int> UpdateAgent(int deviceId);

        Task<int> RepairSettings(int deviceId);

        Task<WinAgentSettingsModel[]> GetWinAgentSettingsDataSource(int? itemId);

        Task SetDeviceWinAgentSettings(int deviceId, int? settingId);

        Task UpdateDeviceOrgLocationById(int deviceId, int? organizationLocationId, bool setLocationByUser = true);

        Task UpdateDeviceDisableIpBasedLocation(int deviceId, bool disableIpBasedLocation);

        Task<string?> GetScreenConnectUrl(int deviceId, Guid deviceGuid, string screenConnectId);

        Task<DeviceUserInfoUi[]> GetDeviceUsers(int deviceId, int itemId);

        Task<DeviceInfoUi> GetDevice(Guid guid, int id, int packageId, bool withInfo);

        Task<FirewallStatusUi?> GetDeviceFirewallStatus(int deviceId);

        Task<TelemetryInfoUi[]> GetTelemetry(int deviceId, TelemetryPeriod? telemetryPeriod);

        Task<string> GetLiveTelemetryProblem();

        Task<ScreenConnectTelemetryUi[]> GetTimeLineTelemetryData(Guid deviceGuid, string sessionId, TelemetryPeriod? telemetryPeriod);

        Task UpdateIoTDesiredProperties(int deviceId, Dictionary<string, string> properties);

        Task SendFirewallCommand(int deviceId, FirewallCommandUi firewallCommand);

        Task<DeviceSettingsUi?> GetDeviceSettings(int deviceId);

        Task<BackupReportPolicyUi?> GetDeviceBackupReportPolicy(int deviceId);

        Task<DeviceAutoDeepDivePolicyUi?> GetDeviceAutoDeepDivePolicy(int deviceId);

        Task<bool> AnyMappedRemoteAdUser(int deviceId);

        Task SetDeviceSettings(int deviceId, DeviceSettingsUi settings);

        Task ResetVeeamCheckpoint(int deviceId);

        Task ForceVeeamSync(int deviceId);

        Task<TablePagedDataUi<DeviceLocalUserUi>> DeviceLocalUsersPaged(DeviceLocalUsersPagedFilter filter);

        Task DeleteLocalUserCommand(Guid userId);

        Task UpdateLocalUserCommand(DeviceLocalUserUi user);

        Task<string[]> GetDeviceLocalGroupNamesForUser(Guid userId);

        Task<DeviceLocalUserListItem[]> GetDeviceLocalUserNamesForGroup(Guid groupId);

        Task<DeviceLocalUserUi> GetDeviceLocalUser(Guid userId);

        Task ResetPasswordLocalUserCommand(Guid userId, string password);

        Task UpdateDeviceExclusionReasonData(int deviceId, bool excludeFromIntuneCompliance, string? exclusionReason, int updatedBy);

        Task RenameDevice(int deviceId, string name);

        Task DeleteWinAgentSettings(int settingId);

        Task DeleteDeviceProfileGroups(int orgItemId, int templateId);

        Task ResetWinAgentSettings(int itemId, int settingId);

        Task<WinAgentSettingsUi> GetWinAgentSettings(int id, int itemId, int copyFromId);

        Task<int> SaveWinAgentSettings(int id, int? itemId, int copyFromId, WinAgentSettingsUi model, int packageId);

        Task AddIotSchedule();

        Task<AzureLogAnalyticsWorkspaceUi[]> GetAzureLogAnalyticsWorkspaces(int orgItemId);

        Task<bool> IsLogAnalyticsPolicyEnabled();

        Task<AgentSettings.Location[]> GetDevicesLocations(DeviceTablePagedFilter filter, bool showOrgName = false);

        Task DeleteAzureLogAnalyticsWorkspace(int orgItemId, int id);

        Task<AzureLogAnalyticsWorkspaceUi> GetAzureLogAnalyticsWorkspace(int orgItemId, int id);

        Task<int> SaveAzureLogAnalyticsWorkspace(int orgItemId, AzureLogAnalyticsWorkspaceUi model);

        Task SendMissingUpdatesReport(string email);

        Task GenerateAllDevicesLocalUsersReportAndSendEmail(string email);

        Task<string> GetAgentLatestVersion(string packageName);

        Task<string> GetWinAgentPackageSetting();

        Task<string> GetLocationName(int orgItemId, int locationId);

        Task UpdateDataCollectionRule(DataCollectionRuleUi model, string azureWorkspaceId, int orgItemId, string subscriptionId);

        Task DeleteDataCollectionRule(string ruleName, string azureWorkspaceId, int orgItemId, string subscriptionId);

        Task<DataCollectionRuleUi[]> GetDataCollectionRules(int orgItemId, string azureWorkspaceId, string subscriptionId);

        Task<string> GetDefaultSubsciptionName(int orgItemId);

        Task<TablePagedDataUi<DeviceLocalGroupRow>> DeviceLocalGroupsPaged(DeviceLocalGroupsPagedFilter filter);

        Task DeleteLocalGroupCommand(Guid groupId);

        Task<DeviceLocalGroupUi> GetDeviceLocalGroup(Guid groupId);

        Task UpdateLocalGroupCommand(DeviceLocalGroupUi model);

        Task DeleteUserFromGroupCommand(int deviceId, Guid groupId, Guid userId);

        Task<DeviceLocalUserListItem[]> GetDeviceLocalUsers(int deviceId);

        Task AddUserToLocalGroupCommand(int deviceId, Guid groupId, Guid userId);

        Task<OrganizationLocationUi[]> GetDevicesOrgLocations(DeviceTablePagedFilter filter);

        Task<OrganizationUserUi[]> GetDeviceRemoteAccessUsers(int deviceId);

        Task SetDeviceRemoteAccessUsers(int deviceId, int[] accountIds);

        Task AddDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds);

        Task RemoveDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds);

        Task<bool> CheckDevicesAccess(int orgItemId);

        Task<TablePagedDataUi<ManagedDeviceUi>> GetUnmanagedDevices(UnmanagedDeviceTablePagedFilterUi filter);

        Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds);

        Task<int> StartResyncUnmanagedDevicesTask(int orgItemId, int packageId);

        Task<DeviceActiveUsersHistoryItemUi[]> GetLoginHistoryByLocalUserId(Guid localUserId);

        Task RunWingetUpdates(int deviceId);

        Task ValidateAssetCreationByDevice(int deviceId);

        Task<AssetManagerAssetUi> GetAssetDraftByDevice(int deviceId);

        Task UnlinkAsset(int assetId);

        Task ValidateAssetLink(int deviceId, int assetId);

        Task LinkAsset(int deviceId, int assetId);

        Task<AssetManagerAssetPropertyUi[]> FillAssetPropertiesByDeviceId(int deviceId);

        Task<string?> ExportHardwareHash(int orgItemId);

        Task<bool> EnableAzureAdMigration(int deviceId);

        Task<bool> DisableAzureAdMigration(int deviceId);

        Task<bool> IsOrgAzureAdMigrationEnabled(int orgItemId);

        Task<byte[]?> GetDevicesTemplateReportData(int templateId, int orgItemId);

        Task<WindowsAutopilotTemplateUi[]?> GetWindowsAutopilotTemplates(int? orgItemId);

        Task<WindowsAutopilotTemplateUi?> GetWindowsAutopilotTemplate(int? orgItemId, int id);

        Task<WindowsAutopilotTemplateUi?> GetWindowsAutopilotTemplateDefault(int? orgItemId);

        Task AddWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi);

        Task UpdateWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi);

        Task<bool> RemoveWindowsAutopilotTemplate(int? orgItemId, int id);

        Task<WindowsAutopilotTemplateUi?> CopyWindowsAutopilotTemplate(int? orgItemId, int id);

        Task ResetWindowsAutopilotTemplateToDefault(int? orgItemId, int id);

        Task<WindowsAutopilotTemplateLocaleListItemUi[]> GetWindowsAutopilotTemplateLocaleList();

        Task<IntuneSettingUi[]> GetChildIntuneCatalogSettings(string settingId);

        Task AddApplicationsToBlockList(int? orgItemId, int[] applicationIds);

        Task RemoveApplicationsFromBlockList(int? orgItemId, int[] applicationIds);

        Task<DeviceDefenderVulnerabilityUi[]?> GetDeviceDefenderVulnerabilities(int deviceId);

        Task<TablePagedDataUi<DeviceDexEventUi>> GetDeviceDexEventsPaged(DeviceDexEventsPagedFilter filter);

        Task<DeviceStatsUi?> GetDeviceStats(int deviceId);

        Task<DeviceStatsYearlyUi?> GetDeviceStatsYearly(int deviceId);

        Task<DeviceDexEventSettingsUi> GetDexEventSettingsDefaults();

        Task<DeviceDefenderRecommendationUi[]?> GetDeviceDefenderRecommendations(int deviceId);

        Task<DeviceAzureAdMigrationLogUi[]?> GetDeviceAzureAdMigrationLog(int deviceId);

        Task<DeviceDiagnosticBundleUi[]> GetDeviceDiagnosticBundles(int deviceId);

        Task<DiagnosticBundleDownloadUi?> GetDiagnosticBundleDownload(int bundleId);

        Task<T2TMigrationDeviceLinkUi[]> GetT2TMigrationDevices(DeviceTablePagedFilter filter);

        Task<ExchangeAccountType?> GetExchangeAccountTypeByName(string accountName);

        Task<byte[]?> ExportUnmanagedDevices(int orgItemId, UnmanagedDeviceTablePagedFilterUi filter);

        Task<string[]> GetIntuneSettingsCategories();

        Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettings(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category);

        Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettingsForTemplate(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category);

        Task<IntuneSettingUi[]> LoadTemplateIntuneCatalogSettings(DeviceIntuneSettingsUi templateIntuneSettings, IntuneSettingsPlatformTypeUi platform);

        Task<IntuneSettingUi[]> LoadDependentIntuneCatalogSettings(string[] setingsIds);

        Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromFile(byte[] fileContent, IntuneSettingsPlatformTypeUi platform);

        Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromTemplates(int[] templateIds, IntuneSettingsPlatformTypeUi platform);

        Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromBaselineTemplates(IntuneSettingsPlatformTypeUi platform);

        Task<TablePagedDataUi<IntuneDeviceTemplateUi>> GetIntuneDeviceTemplates(IntuneTemplatesPagedFilter filter);

        Task<IntuneDevicesProfileUi[]> GetIntuneDevicesProfiles(int orgItemId);

        Task<IntuneSettingValidationResult> ValidateIntunePolicySettings(IntuneDeviceTemplateSettingUi[] settings);

        Task<IntuneDeviceTemplateUi?> GetIntuneDeviceTemplate(int templateId);

        Task<int> SetIntuneDeviceTemplate(IntuneDeviceTemplateUi template);

        Task DeleteIntuneDeviceTemplate(int templateId);

        Task<WindowsAgentIntuneDeploySettingsViewUi?> GetWindowsAgentIntuneDeploySettings(int orgItemId);

        Task SetWindowsAgentIntuneDeploySettings(int orgItemId, WindowsAgentIntuneDeploySettingsViewUi settings);

        Task<bool> OrgHasIntuneOffer(int orgItemId);

        Task<TablePagedDataUi<IntuneAgentlessDeviceProfileUi>> GetIntuneAgentlessDeviceProfiles(IntuneTemplatesPagedFilter filter, int orgItemId);

        Task<IntuneAgentlessDeviceProfileUi?> GetIntuneAgentlessDeviceProfile(int profileId);

        Task<int> SetIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfileUi profile);

        Task DeleteIntuneAgentlessDeviceProfile(int profileId);

        Task<byte[]?> ExportIntuneDevicesPolicy(IntuneDeviceTemplateSettingUi[] settings, IntuneSettingsPlatformTypeUi platform);

        Task<byte[]?> ExportIntuneDevicesPolicyFromDeviceSettings(DeviceIntuneSettingsUi settings);

        Task<WindowsAgentPolicyReport?> GetWindowsAgentPolicyReportSchedule(int packageId);

        Task SendWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model);

        Task SaveWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model);

        Task<int?> GetDeviceIdByAssetId(int assetId);

        Task<DeviceInfoUi[]?> GetDevicesByUserId(int userId, DeviceTypeUi? deviceType);
    }
}
