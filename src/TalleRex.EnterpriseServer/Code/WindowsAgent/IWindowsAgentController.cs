using System.Data;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.PasswordFilter;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;
using TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Service that esPasswordFilterController and esWindowsAgentController pass their calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IWindowsAgentController
{
    bool PasswordChangeNotify(PasswordChangeNotifyRequestModel request);

    bool PasswordFilter(PasswordFilterRequestModel request);

    OrgEntities[] GetAllOrgDevices(int[] orgItemIds);

    string GetDownloadAgentUrl();

    DeviceInfoBase GetDevice(Guid guid, bool withInfo, int? orgItemId);

    DeviceInfo[] GetDevicesByAccountId(int accountId);

    DeviceInfo GetDeviceById(int id, bool withInfo);

    DevicesPaged GetDevicesPaged(int itemId, string filterColumns, string filterValue, string sortColumn, int startRow, int maximumRows, bool deleted, int organizationLocationId, int? settingId, bool withInfo);

    DeviceUserInfo GetDeviceUser(Guid deviceUserGuid);

    List<DeviceUserInfo> GetDeviceUsers(int deviceId, int itemId);

    int RegisterDevice(Guid userGuid, Guid deviceGuid, DeviceType deviceType, string userName, string deviceName, int itemId, int accountId, bool needAzureIoT, bool firstHeartbeat, int? settingId);

    int UpdateLastHeartbeat(Guid deviceGuid);

    int LightHeartbeat(Guid deviceGuid, Guid? userGuid, int? orgItemId);

    void UpdateDeviceOrgLocationById(int deviceId, int? organizationLocationId, bool setLocationByUser);

    void UpdateDeviceDisableIpBasedLocation(int deviceId, bool disableIpBasedLocation);

    bool CheckLoginGuidApiKeyAccess(string login, Guid deviceGuid, string apiKey);

    void SetUserlessRegistred(int deviceId);

    bool CheckGuidApiKeyAccess(Guid deviceGuid, string apiKey);

    int? CheckGuidApiKeyAccessAndGetOrgItemId(Guid deviceGuid, string apiKey);

    bool CheckUserlessCredentials(string login, string password, int? orgItemId);

    bool CheckUserlessCredentialsWithExceptions(string login, string password, int? orgItemId);

    DeviceUserlessCredentials GetUserlessKey(int itemId);

    void RenewUserlessKey(int itemId, UserlessKeyLifetime lifeTime);

    int SetDeviceAntivirusStatus(Guid guid, string status);

    int SetDeviceApiKey(Guid guid, string apiKey, int? orgItemId);

    string GetLatestAgentVersionNumber();

    string GetAgentLatestVersionByPackageName(string packageName);

    void SetUpdateInProcess(Guid guid, bool value, int? orgItemId);

    void SendLogsEmail(Guid guid, byte[] file, Guid? mailRequestGuid, int? orgItemId);

    Task<DiagnosticBundleUploadTicket> BeginDiagnosticBundleUpload(Guid deviceGuid, DiagnosticBundleUploadBeginRequest request, int? orgItemId);

    Task<bool> CompleteDiagnosticBundleUpload(Guid deviceGuid, DiagnosticBundleUploadCompleteRequest request);

    Task ReportDiagnosticBundleProgress(Guid deviceGuid, DiagnosticBundleProgressRequest request);

    Task AbandonDiagnosticBundleUpload(Guid deviceGuid, Guid bundleGuid, string reason);

    DeviceAutoDeepDivePolicy GetDeviceAutoDeepDivePolicy(int deviceId);

    Task<DeviceDiagnosticBundleInfo[]> GetDeviceDiagnosticBundles(int deviceId, int? orgItemId);

    Task<List<DeviceTicketInfo>> GetDeviceTickets(int deviceId, bool refresh);

    DeviceProcessRingInfo GetDeviceProcessRing(int deviceId);

    Task<DiagnosticSignatureFleet> GetDiagnosticSignatureFleet(string signature, int days, int? orgItemId);

    Task<DeviceDiagnosticBundleInfo> GetDeviceDiagnosticBundle(int bundleId, int? orgItemId);

    Task<DeviceDiagnosticAnalysisInfo> AnalyseDiagnosticBundle(int bundleId, string complaint, int? orgItemId, int? ticketId);

    Task<DeviceDiagnosticAnalysisInfo[]> GetDiagnosticBundleAnalyses(int bundleId, int? orgItemId);

    Task<DeviceDiagnosticAnalysisInfo> GetLatestDiagnosticBundleAnalysis(int bundleId, int? orgItemId);

    Task<DeviceDiagnosticTimelineInfo> GetLatestDiagnosticBundleTimeline(int bundleId, int? orgItemId);

    Task<DiagnosticBundleArtifact> GetDiagnosticBundleArtifact(int bundleId, string path, int? orgItemId);

    Task<bool> DeleteDiagnosticBundleAnalysis(int analysisId, int? orgItemId);

    Task<bool> DeleteDeviceDiagnosticBundle(int bundleId, int? orgItemId);

    Task<DiagnosticAnalysisFeedback> SubmitDiagnosisFeedback(int analysisId, DiagnosisFeedbackVerdict verdict, string actualCause, int? orgItemId);

    Task<DiagnosticAnalysisFeedback[]> GetDiagnosisFeedback(int analysisId, int? orgItemId);

    Task<DiagnosticBundleDownloadLink> CreateDiagnosticBundleDownloadLink(int bundleId, string sendTo, int? orgItemId);

    Task<DiagnosticBundleRedemption> GetDiagnosticBundleDirectDownload(int bundleId, int? orgItemId);

    Task<DiagnosticBundleAssistantLink> GetDiagnosticBundleAssistantLink(int bundleId, int? orgItemId);

    Task<DiagnosticBundleRedemption> RedeemDiagnosticBundlePublicLink(string linkCode, string ipAddress);

    Task<DiagnosticBundleRedemption> RedeemDiagnosticBundleDownloadLink(Guid tokenGuid, string pincode);

    TelemetryInfo[] GetTelemetry(int deviceId, DateTime dateStart, DateTime dateEnd);

    string GetGeoLocationApiKey();

    Task<decimal[]> GeocodeOrganizationLocation(int orgItemId, int organizationLocationId);

    void UpdateDeviceExclusionReasonData(int deviceId, bool excludeFromIntuneCompliance, string exclusionReason, int? exclusionReasonUpdatedBy);

    string GetUniqueDeviceName(int deviceId);

    DeviceRenamedResult DeviceRenamed(Guid deviceGuid, string name, int? orgItemId);

    DeviceLocalUsersPaged GetDeviceLocalUsers(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);

    DeviceLocalGroupsPaged GetDeviceLocalGroups(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);

    DeviceLocalUser GetDeviceLocalUser(Guid id);

    DeviceLocalGroup GetDeviceLocalGroup(Guid id);

    List<DeviceLocalGroup> GetDeviceLocalGroupsForUser(Guid localUserId);

    DeviceLocalUser[] GetDeviceUsersForLocalGroup(Guid localGroupId);

    void SetLocalUsersInfo(int deviceId, LocalUsersInfo localUsersInfo);

    void DeleteLocalUserCommand(Guid localUserId);

    void DeleteLocalGroupCommand(Guid groupId);

    void UpdateLocalUserCommand(DeviceLocalUserToUpdate deviceLocalUserToUpdate);

    void UpdateLocalGroupCommand(DeviceLocalGroup deviceLocalGroup);

    void ResetPasswordLocalUserCommand(Guid localUserId, string newPassword);

    void AddUserToLocalGroupCommand(int deviceId, Guid groupId, Guid userId);

    void DeleteUserFromGroupCommand(int deviceId, Guid groupId, Guid userId);

    byte[] GenerateDevicesLocalUsersReportExcel(int itemId);

    void GenerateAllDevicesLocalUsersReportAndSendEmail(string emailToNotify);

    HeartbeatCommandFlag GetHeartbeatCommandFlag(int deviceId);

    HeartbeatCommandFlag GetHeartbeatCommandFlagByGuid(Guid guid);

    void RemoveHeartbeatCommandFlagByGuid(Guid guid, HeartbeatCommandFlag flag);

    DeviceCommandInfo[] GetDeviceCommandsByDeviceId(int deviceId);

    string GetScreenConnectFrameUrl(int deviceId, Guid deviceGuid, string screenConnectId, string clientIp, string userName);

    ScreenConnectTelemetry[] GetScreenConnectTimeLineTelemetry(Guid deviceGuid, string sessionId, DateTime startDate, DateTime endDate);

    int RepairSettings(int deviceId);

    int RebootDevice(int deviceId);

    int ResetAipSettings(int deviceId);

    int AddDeviceLog(int deviceId, WriteLogCommandLogType logType, string source, string message);

    int UpdateAgent(int deviceId);

    int InstallUpdates(int deviceId);

    int HideWindowsUpdate(int deviceId, string updateTitle);

    void RemediateWindowsUpdate(int deviceId);

    void RebuildWmiRepository(int deviceId);

    void RecheckCloudUpdateStatus(int deviceId);

    int SendDeleteDeviceCommand(int deviceId);

    int SendFirewallCommand(int deviceId, FirewallCommand command);

    int SetInfo(int deviceId, string info);

    int GetLocationByIPAddress(string ipAddress, int orgItemId);

    void DeleteDevice(Guid guid);

    void RenameDevice(int deviceId, string name);

    void ReinstallScreenConnectClient(int id);

    void SendLogs(string email, int id, DiagnosticCollectionProfile profile, bool generateDiagnosis, string complaint, int? ticketId);

    void RequestDeviceDiagnostics(int deviceId, DiagnosticCollectionProfile profile, bool generateDiagnosis, string complaint, int? ticketId);

    Task<DiagnosticProfileRecommendation> GetRecommendedDiagnosticProfile(int deviceId, string complaint);

    void SetFriendlyName(int deviceId, string friendlyName);

    void UpdateDeviceName(int deviceId, string name);

    Task UnmapDrives(int id);

    Task RemapDrives(int id);

    Task<TimeSpan?> GetUpTime(int deviceId);

    void SetDeviceSettings(int deviceId, DeviceSettings settings);

    DeviceSettings GetDeviceSettingsWithPolicies(int deviceId);

    DeviceSettings GetDeviceSettings(int deviceId);

    BackupReportPolicy GetDeviceBackupReportPolicy(int deviceId);

    void UpdateDeviceSettingsAdLastLoginResult(Guid guid, bool result, string message);

    void UpdateDeviceSettingsVeeamLastConnectResult(Guid guid, bool result, string message);

    DeviceSettings GetDeviceSettingsByGuid(Guid guid);

    void ResetVeeamCheckpoint(int deviceId);

    void ForceVeeamSync(int deviceId);

    void SyncBackups(Guid deviceGuid, BackupPackage package);

    void SyncVeeamO365Backups(Guid deviceGuid, VeeamO365Package package);

    BackupTimeMark GetBackupTimeMark(Guid deviceGuid);

    List<UserInfo> GetDeviceBackupUsers();

    DataTable GetDeviceBackupMetrics(int? userId);

    DataTable GetDeviceBackupMetricDetails(int? userId, BackupReportMetric metric);

    BackupReportPolicy GetBackupReportPolicyByDate(int? userId, DateTime date);

    DateTime? GetLatestDeviceBackupReportDate();

    BackupReportEvent[] GetBackupReportEvents(BackupReportViewType viewType, int? userId, DateTime start, DateTime end);

    DataTable GetBackupReportObjectsByDate(int? userId, DateTime date, int? result, int? category, BackupReportMetric metric);

    DataTable GetBackupReportObjectCopies(int deviceId, int objectId, int? result);

    DataTable GetObjectHistory(int deviceId, Guid objectId, DateTime date);

    DataTable GetObjectBriefHistory(int deviceId, Guid objectId, DateTime date);

    BackupRestorePoint[] GetBackupReportCopyRestorePoints(int deviceId, int copyId);

    BackupJob GetBackupJob(int deviceId, Guid id);

    BackupJobSession GetBackupJobSession(int deviceId, Guid id);

    BackupStorage GetBackupStorage(int deviceId, Guid sessionId);

    BackupRestorePointWithObject[] GetBackupRestorePoints(int deviceId, Guid storageId, DateTime date);

    BackupReportNotificationSettings GetNotificationSettings(int userId);

    void SetNotificationSettings(int userId, BackupReportNotificationSettings settings);

    VeeamO365ReportObjectRow[] GetVeeamO365ReportObjectsByDate(int? userId, DateTime date, BackupReportObjectResult? result, BackupReportObjectCategory? category);

    BackupReportObjectHistoryItem GetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, DateTime? date);

    void SetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, BackupReportObjectHistoryItem item);

    PagedData<VeeamO365ReportObjectSessionRow> GetVeeamO365ReportObjectSessions(int pageIndex, int pageSize, int reportId);

    Task SetVeeamO365ObjectArchived(int deviceId, string veeamId, bool archived);

    Task<VeeamO365ObjectEditModel> GetVeeamO365ObjectEditModel(int deviceId, string veeamId);

    Task SetVeeamO365ObjectEditModel(VeeamO365ObjectEditModel model);

    Task<byte[]> GenerateDevicesReportFile(int itemId, int packageId, string directory, string file, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation);

    byte[] GenerateUnknownLocationsDevicesReportFile(int itemId, int packageId, string directory, string file);

    Task<byte[]> GenerateMissingUpdatesReportFile(int itemId, int packageId, string directory, string file);

    byte[] GenerateDevicesSoftwareReportFile(int itemId, int packageId, string directory, string file);

    List<DeviceInfo> GetAdSyncEnabledDevices(int itemId);

    DataTable GetWinAgentSettingsDataSource(int? itemId);

    WinAgentSettings GetWinAgentSettings(int id);

    WinAgentSettings GetWinAgentSettingsDefault();

    int CreateOrUpdateWinAgentSettings(WinAgentSettings winAgentSettings);

    void DeleteWinAgentSettings(int id);

    void ResetWinAgentSettings(int itemId, int settingId);

    Task SetDeviceWinAgentSettings(int deviceId, int? settingId);

    List<AppEntity> GetInstallersByDeviceGuid(Guid deviceGuid);

    WinAgentSettings GetWinAgentSettingsByDeviceGuidType(Guid guid, DeviceType deviceType);

    WinAgentSettings GetWinAgentSettingsByDeviceGuid(Guid guid, bool includePasswords);

    OrganizationDeviceSettings GetOrganizationDeviceSettingsByLogin(DeviceType deviceType, string login);

    OrganizationDeviceSettings GetOrganizationDeviceSettingsByDeviceGuid(Guid deviceGuid, int? orgItemId);

    OrganizationDeviceSettings GetOrganizationDeviceSettingsBySettingId(int itemId, int? settingId, DeviceType deviceType);

    List<WinAgentSettingsDataModel> GetWinAgentSettingsDataList(int? itemId);

    AzureLogAnalyticsWorkspace[] GetAzureLogAnalyticsWorkspaces(int itemId);

    AzureLogAnalyticsWorkspace GetAzureLogAnalyticsWorkspace(int id);

    int CreateAzureLogAnalyticsWorkspace(AzureLogAnalyticsWorkspace workspace);

    void UpdateAzureLogAnalyticsWorkspace(AzureLogAnalyticsWorkspace workspace);

    void DeleteAzureLogAnalyticsWorkspace(int id);

    bool IsLogAnalyticsPolicyEnabled();

    VeeamO365JobSession GetVeeamO365JobSession(int id);

    VeeamO365Job GetVeeamO365Job(int id);

    OsServicingCatalog GetOsServicingCatalog();

    OsServicingRefreshResult SetOsServicingFamily(OsServicingFamilyUpdate update);

    OsServicingRefreshResult DeleteOsServicingFamily(string osName, int major);

    bool IsDeviceOperationSystemMeetSla(int deviceId);

    Dictionary<DeviceFilterStatus, int> GetDeviceGridStatusFilters(DevicesFilter filter);

    Dictionary<DevicePropertyFilter, Dictionary<string, int>> GetDeviceGridPropertyFilters(DevicesFilter filter);

    DeviceFacets GetDeviceFacets(DevicesFilter filter, string[] facets);

    DevicesPaged GetDevicesPagedByFilter(DevicesFilterPaged filter);

    DeviceSummariesPaged GetDeviceSummariesByFilter(DevicesFilterPaged filter);

    DeviceSummary[] GetDeviceSummariesByIds(int[] deviceIds);

    DeviceProjectionsPaged GetDeviceProjectionsByFilter(DevicesFilterPaged filter, string[] fields);

    DeviceUpdateDiagnosticsResult GetDeviceUpdateDiagnostics(DevicesFilterPaged filter);

    Task<DeviceMapInfo[]> GetDevicesOnMapByFilter(DevicesFilterPaged filter, bool geoLocationApiEnabled);

    int GetDevicesCountByOrgItemId(int orgItemId);

    OrganizationLocation[] GetDevicesOrgLocations(DevicesFilter filter);

    OrganizationUser[] GetDeviceRemoteAccessUsers(int deviceId);

    void SetDeviceRemoteAccessUsers(int deviceId, int[] accountIds);

    void AddDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds);

    void RemoveDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds);

    DeviceInfoLiteExt[] GetDevicesByRemoteAccessAccountId(int accountId);

    Task<ApplicationInfo> GetApplicationById(int? orgItemId, int id);

    Task<PagedData<ApplicationInfo>> GetApplicationsPaged(int? orgItemId, bool isIntuneAppsOnly, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy);

    Task<Dictionary<int, int>> GetApplicationIdsByIntuneAppIds(int? orgItemId, int[] intuneAppIds);

    Task<PagedData<ApplicationDeviceInfo>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy);

    Task<byte[]> ExportApplications(int? orgItemId);

    Task<byte[]> ExportApplicationDevices(int? orgItemId, int applicationId);

    Task<List<DeviceAppGroupInfo>> GetDeviceAppGroups();

    Task<DeviceAppGroupInfo> GetDeviceAppGroup(int id);

    Task<int> CreateDeviceAppGroup(DeviceAppGroupInfo info);

    Task UpdateDeviceAppGroup(DeviceAppGroupInfo info);

    Task DeleteDeviceAppGroup(int id);

    Task AddAppsToDeviceAppGroup(int groupId, string[] appNames);

    Task RemoveAppsFromDeviceAppGroup(int groupId, string[] appNames);

    Task<Dictionary<string, DeviceAppGroupAppInfo>> GetDeviceAppGroupMembershipByAppNames(string[] appNames);

    bool CheckDevicesAccess(int orgItemId);

    DeviceActiveUsersHistoryItem[] GetLoginHistoryByLocalUserId(Guid localUserId);

    Task<UnmanagedDevicesPaged> GetUnmanagedDevices(UnmanagedDevicesFilterPaged filter);

    Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds);

    void RunWindowsDiskCleanup(int deviceId);

    Task RunWingetUpdates(int deviceId);

    Task AddApplicationsToBlockList(int? orgItemId, int[] applicationIds);

    Task RemoveApplicationsFromBlockList(int? orgItemId, int[] applicationIds);

    DeviceInfoLite GetDeviceLite(Guid guid, bool? deleted);

    DeviceInfoLite GetDeviceLiteForOrg(Guid guid, int orgItemId);

    bool IsDeviceDeletedInOrg(Guid guid, int orgItemId);

    bool IsOrganizationItem(int serviceItemId, string entryPoint, Guid? deviceGuid);

    void EnsureDeviceForOrg(Guid guid, int orgItemId);

    void RecoverDeletedDevice(int deviceId);

    DeviceInfoLiteApiKey GetDeviceLiteWithApiKey(Guid guid);

    DeviceInfoLiteApiKey GetDeviceLiteWithApiKeyForOrg(Guid guid, int orgItemId);

    Task SetDeviceApplications(int deviceId, List<DeviceInfo_App> applications);

    int CreateDeviceForApiKey(Guid guid, int orgItemId);

    void UpdateScreenConnectId(Guid guid, string clientId);

    string GetWsusCertificate(Guid guid);

    void UpdateDeviceSettingsVeeamO365LastConnectResult(Guid guid, bool result, string message);

    int? GetDeviceOrgItemId(Guid deviceGuid);

    DeviceDefenderStats GetDeviceDefenderStats(int deviceId);

    DeviceDefenderRecommendation[] GetDeviceDefenderRecommendations(int deviceId);

    DeviceDefenderVulnerability[] GetDeviceDefenderVulnerabilities(int deviceId);

    PagedData<DeviceDexEvent> GetDeviceDexEvents(int deviceId, DateTime dateStart, DateTime dateEnd, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);

    DeviceDexSummary GetDeviceDexSummary(int deviceId, DateTime dateStart, DateTime dateEnd);

    Task<DeviceStatsRollup> GetDeviceStats(int deviceId);

    DexRollupIssue? GetDeviceRollupIssue(int deviceId);

    Task<DeviceStatsYearlySummary> GetDeviceStatsYearly(int deviceId);

    TelemetryAggregation[] GetTelemetryAggregated(int deviceId, DateTime dateStart, DateTime dateEnd, string[] metrics, string bucket, string stat);

    DexEventCounts GetDeviceDexEventCounts(int deviceId, DateTime dateStart, DateTime dateEnd, string groupBy, int? minSeverity);

    DeviceDexSummary[] GetDeviceDexSummariesByFilter(DevicesFilterPaged filter, DateTime dateStart, DateTime dateEnd);

    DeviceAzureAdMigrationLogInfo[] GetDeviceAzureAdMigrationLog(int deviceId);

    AutopatchDeviceStatus GetAutopatchDeviceStatus(int deviceId);

    Task<string[]> GetApplicationsWithBlockedUpdates(Guid deviceGuid);

    Task<byte[]> ExportUnmanagedDevices(int orgItemId, UnmanagedDevicesFilterPaged filter);

    void SendRebootRequiredLetter(List<DeviceInfo_AppUpdateInfo> appsUpdateInfo, int deviceId);

    Task<int[]> GetDeviceNotificationGroups(int deviceId);

    Task<NotificationGroupInfo[]> GetDeviceLinkedGlobalNotificationGroups(int deviceId);

    Task<PagedData<DeviceInfo>> GetNotificationGroupDevices(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex);

    Task DeleteDeviceNotificationGroupConnection(int deviceId, int notificationGroupId);

    Task SetDeviceNotificationGroups(int deviceId, int[] notificationGroupIds);

    Task<PagedData<IntuneSetting>> GetIntuneSettings(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType platform, string category);

    Task<PagedData<IntuneSetting>> GetIntuneSettingsForTemplate(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType platform, string category);

    Task UpdateIntuneDeviceTemplate(IntuneDeviceTemplate template);

    Task<int> CreateIntuneDeviceTemplate(IntuneDeviceTemplate template);

    Task<IntuneSetting[]> LoadTemplateIntuneCatalogSettings(DeviceIntuneSettings templateIntuneSettings, IntuneSettingsPlatformType platform);

    Task<IntuneSetting[]> LoadDependentIntuneCatalogSettings(string[] setingsIds);

    Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromFile(byte[] fileContent, IntuneSettingsPlatformType platform);

    Task<IntuneSetting[]> GetChildIntuneCatalogSettings(string settingId);

    Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromTemplates(int[] templateIds, IntuneSettingsPlatformType platform);

    Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromBaselineTemplates(IntuneSettingsPlatformType platform);

    Task<PagedData<IntuneDeviceTemplate>> GetIntuneDeviceTemplates(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType[] platforms);

    Task<string[]> GetIntuneSettingsCategories();

    Task<IntuneDeviceTemplate> GetIntuneDeviceTemplate(int templateId);

    Task DeleteIntuneDeviceTemplate(int templateId);

    WindowsAgentIntuneDeploySettingsView GetWindowsAgentIntuneDeploySettings(int orgItemId);

    void SetWindowsAgentIntuneDeploySettings(int orgItemId, WindowsAgentIntuneDeploySettingsView settings);

    Task<PagedData<IntuneAgentlessDeviceProfile>> GetIntuneDeviceAgentlessProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType[] platforms, int orgItemId);

    Task<IntuneAgentlessDeviceProfile> GetIntuneAgentlessDeviceProfile(int profileId);

    Task<int> CreateIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfile profile);

    Task UpdateIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfile profile);

    Task DeleteIntuneAgentlessDeviceProfile(int profileId);

    Task UpdateDeviceAssetId(int deviceId, int? assetId);

    Task<int?> GetDeviceIdByAssetId(int assetId);

    Task<DeviceInfo[]> GetDevicesByUserId(int userId, DeviceType? deviceType);

    Task<string> ExportHardwareHash(int orgItemId);

    Task<bool> EnableAzureAdMigration(int deviceId);

    Task<bool> DisableAzureAdMigration(int deviceId);

    Task<bool> IsOrgAzureAdMigrationEnabled(int orgItemId);

    Task<byte[]> GenerateJoinAadPackage(Guid deviceGuid, int? orgItemId);

    Task CleanupSourceTenantDevice(Guid deviceGuid, int? orgItemId);

    Task OffboardMdeDevice(Guid deviceGuid, int? orgItemId);

    Task<bool> IsSourceTenantDeviceDeleted(Guid deviceGuid, int? orgItemId);

    Task<bool> IsDeviceAutopilotRegistered(Guid deviceGuid, int? orgItemId);

    Task<CloudUpdateRingConfirmation> ConfirmCloudUpdateRing(Guid deviceGuid, int? orgItemId);

    Task SetupTargetTenantDevice(Guid deviceGuid, int? orgItemId);

    Task SetAzureAdMigrationStatus(Guid deviceGuid, AzureAdMigrationStatus status, string description, int? orgItemId);

    Task<byte[]> GetDevicesTemplateReportData(int templateId, int orgItemId);

    Task<IEnumerable<WindowsAutopilotTemplate>> GetWindowsAutopilotTemplates(int? orgItemId);

    Task<WindowsAutopilotTemplate> GetWindowsAutopilotTemplate(int? orgItemId, int id);

    Task<WindowsAutopilotTemplate> GetWindowsAutopilotTemplateDefault(int? orgItemId);

    Task AddWindowsAutopilotTemplate(WindowsAutopilotTemplate windowsAutopilotTemplate);

    Task UpdateWindowsAutopilotTemplate(WindowsAutopilotTemplate windowsAutopilotTemplate);

    Task<bool> RemoveWindowsAutopilotTemplate(int? orgItemId, int id);

    Task<WindowsAutopilotTemplate> CopyWindowsAutopilotTemplate(int? orgItemId, int id);

    Task ResetWindowsAutopilotTemplateToDefault(int? orgItemId, int id);

    Task<IEnumerable<WindowsAutopilotTemplateLocaleListItem>> GetWindowsAutopilotTemplateLocaleList();

    Task<PagedData<IntuneComplianceDevicesProfile>> GetIntuneComplianceProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneCompliancePlatformType[] platforms);

    Task<PagedData<IntuneComplianceAgentlessProfile>> GetIntuneComplianceAgentlessProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneCompliancePlatformType[] platforms, int orgItemId);

    Task DeleteIntuneComplianceTemplate(int templateId);

    Task<IntuneComplianceSetting[]> GetIntuneComplianceSettings();

    Task<IntuneComplianceDevicesProfile> GetIntuneComplianceProfile(int templateId);

    Task<int> SetIntuneComplianceProfile(IntuneComplianceDevicesProfile profile);

    Task DeleteIntuneComplianceAgentlessProfile(int profileId);

    Task<int> SetIntuneComplianceAgentlessProfile(IntuneComplianceAgentlessProfile profile);

    Task<IntuneComplianceAgentlessProfile> GetIntuneComplianceAgentlessProfile(int profileId);

    OrgItemInfo[] GetOrgsWithAgentDevices(int userId);

    UpdateDashboardAggregates GetUpdateDashboardAggregates(UpdateDashboardFilter filter);

    DeviceUpdateDiagnosticsResult GetDashboardDevicesPaged(UpdateDashboardFilter filter);

    UpdateDashboardQualityThresholds GetUpdateDashboardQualityThresholds();

    int SaveUpdateDashboardQualityThresholds(UpdateDashboardQualityThresholds thresholds);

    DexDashboardAggregates GetDexDashboardAggregates(DexDashboardFilter filter);

    DeviceDexDiagnosticsResult GetDexDashboardDevicesPaged(DexDashboardFilter filter);

    DeviceInfo[] GetMyManagedDevices(int accountId);

    Task<ManagedDeviceInfo[]> GetMyMobileDevices(int orgItemId);

    WinAgentSettingsKeyInfo[] GetDeviceSettingsProfileKeys();

    Task<ProfileSettingsEditResult> UpdateDeviceSettingsProfileValues(int settingsId, WinAgentSettingsValueChange[] changes, string name);

    int CopyDeviceSettingsProfile(int sourceSettingsId, string name, int? orgItemId);

    ProfileSettingsEditResult UpdateDeviceSettingValues(int deviceId, DeviceSettingsEdit edit);

    Task<ProfileSettingsEditResult> UpdateIntuneDeviceTemplateSettingValues(int templateId, IntuneSettingValueChange[] changes, string name, bool? baselinePolicy);

    Task<int> CreateIntuneDeviceTemplateWithSettings(string name, IntuneSettingsPlatformType platform, bool baselinePolicy, IntuneSettingValueChange[] settings);

    Task<ProfileSettingsEditResult> UpdateIntuneAgentlessDeviceProfileSettingValues(int profileId, IntuneSettingValueChange[] changes);

    Task<int> CreateIntuneAgentlessDeviceProfileWithSettings(int orgItemId, IntuneSettingsPlatformType platform, IntuneDeviceOwnershipType ownership, IntuneSettingValueChange[] settings);

    Task<ProfileSettingsEditResult> UpdateIntuneComplianceProfileSettingValues(int templateId, IntuneSettingValueChange[] changes, string name);

    Task<int> CreateIntuneComplianceProfileWithSettings(string name, IntuneComplianceProfilePlatform platform, IntuneSettingValueChange[] settings);

    Task<ProfileSettingsEditResult> UpdateIntuneComplianceAgentlessProfileSettingValues(int profileId, IntuneSettingValueChange[] changes);

    Task<int> CreateIntuneComplianceAgentlessProfileWithSettings(int orgItemId, IntuneComplianceProfilePlatform platform, IntuneDeviceOwnershipType ownership, IntuneSettingValueChange[] settings);
}
