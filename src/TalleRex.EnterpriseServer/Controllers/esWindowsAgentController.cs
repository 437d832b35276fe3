using System.Data;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;
using TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Telemetry;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esWindowsAgent: passes each call on to the service that does the work, with the arguments as
/// given: Remote AD users to the Remote AD service, IoT hub twins to the Azure IoT service, telemetry hub tokens and
/// relay status to the telemetry services, problem reports to the device problem report service, and the rest
/// (devices, commands, settings, backups, diagnostics, Intune and reports) to the Windows agent service.
/// </summary>
public class esWindowsAgentController
{
    private readonly IWindowsAgentController _windowsAgentController;
    private readonly IAzureIoTController _azureIoTController;
    private readonly IRemoteAdController _remoteAdController;
    private readonly SecurityContext _securityContext;
    private readonly ISystemController _systemController;
    private readonly ITelemetryHubTokenService _telemetryHubTokenService;
    private readonly ITelemetryRelay _telemetryRelay;
    private readonly IDeviceProblemReportService _deviceProblemReports;

    public esWindowsAgentController(IWindowsAgentController windowsAgentController, IAzureIoTController azureIoTController, IRemoteAdController remoteAdController, SecurityContext securityContext, ISystemController systemController, ITelemetryHubTokenService telemetryHubTokenService, ITelemetryRelay telemetryRelay, IDeviceProblemReportService deviceProblemReports)
    {
        _windowsAgentController = windowsAgentController;
        _azureIoTController = azureIoTController;
        _remoteAdController = remoteAdController;
        _securityContext = securityContext;
        _systemController = systemController;
        _telemetryHubTokenService = telemetryHubTokenService;
        _telemetryRelay = telemetryRelay;
        _deviceProblemReports = deviceProblemReports;
    }

    public OrgEntities[] GetAllOrgDevices(int[] orgItemIds) => _windowsAgentController.GetAllOrgDevices(orgItemIds);

    public string GetDownloadAgentUrl() => _windowsAgentController.GetDownloadAgentUrl();

    public DeviceInfoBase GetDevice(Guid guid, bool withInfo, int? orgItemId = null) => _windowsAgentController.GetDevice(guid, withInfo, orgItemId);

    public DeviceInfo[] GetDevicesByAccountId(int accountId) => _windowsAgentController.GetDevicesByAccountId(accountId);

    public DeviceInfo GetDeviceById(int id, bool withInfo) => _windowsAgentController.GetDeviceById(id, withInfo);

    public DevicesPaged GetDevicesPaged(int itemId, string filterColumns, string filterValue, string sortColumn, int startRow, int maximumRows, bool deleted, int organizationLocationId, int? settingId, bool withInfo = true) => _windowsAgentController.GetDevicesPaged(itemId, filterColumns, filterValue, sortColumn, startRow, maximumRows, deleted, organizationLocationId, settingId, withInfo);

    public DeviceUserInfo GetDeviceUser(Guid deviceUserGuid) => _windowsAgentController.GetDeviceUser(deviceUserGuid);

    public List<DeviceUserInfo> GetDeviceUsers(int deviceId, int itemId) => _windowsAgentController.GetDeviceUsers(deviceId, itemId);

    public int RegisterDevice(Guid userGuid, Guid deviceGuid, DeviceType deviceType, string userName, string deviceName, int itemId, int accountId, bool needAzureIoT, bool firstHeartbeat, int? settingId) => _windowsAgentController.RegisterDevice(userGuid, deviceGuid, deviceType, userName, deviceName, itemId, accountId, needAzureIoT, firstHeartbeat, settingId);

    public int UpdateLastHeartbeat(Guid deviceGuid) => _windowsAgentController.UpdateLastHeartbeat(deviceGuid);

    public int LightHeartbeat(Guid deviceGuid, Guid? userGuid, int? orgItemId = null) => _windowsAgentController.LightHeartbeat(deviceGuid, userGuid, orgItemId);

    public void UpdateDeviceOrgLocationById(int deviceId, int? organizationLocationId, bool setLocationByUser = true) => _windowsAgentController.UpdateDeviceOrgLocationById(deviceId, organizationLocationId, setLocationByUser);

    public void UpdateDeviceDisableIpBasedLocation(int deviceId, bool disableIpBasedLocation) => _windowsAgentController.UpdateDeviceDisableIpBasedLocation(deviceId, disableIpBasedLocation);

    public bool CheckLoginGuidApiKeyAccess(string login, Guid deviceGuid, string apiKey) => _windowsAgentController.CheckLoginGuidApiKeyAccess(login, deviceGuid, apiKey);

    public void SetUserlessRegistred(int deviceId) => _windowsAgentController.SetUserlessRegistred(deviceId);

    public bool CheckGuidApiKeyAccess(Guid deviceGuid, string apiKey) => _windowsAgentController.CheckGuidApiKeyAccess(deviceGuid, apiKey);

    public int? CheckGuidApiKeyAccessAndGetOrgItemId(Guid deviceGuid, string apiKey) => _windowsAgentController.CheckGuidApiKeyAccessAndGetOrgItemId(deviceGuid, apiKey);

    public bool CheckUserlessCredentials(string login, string password, int? orgItemId) => _windowsAgentController.CheckUserlessCredentials(login, password, orgItemId);

    public bool CheckUserlessCredentialsWithExceptions(string login, string password, int? orgItemId) => _windowsAgentController.CheckUserlessCredentialsWithExceptions(login, password, orgItemId);

    public DeviceUserlessCredentials GetUserlessKey(int itemId) => _windowsAgentController.GetUserlessKey(itemId);

    public void RenewUserlessKey(int itemId, UserlessKeyLifetime lifeTime) => _windowsAgentController.RenewUserlessKey(itemId, lifeTime);

    public int SetDeviceAntivirusStatus(Guid guid, string status) => _windowsAgentController.SetDeviceAntivirusStatus(guid, status);

    public int SetDeviceApiKey(Guid guid, string apiKey, int? orgItemId = null) => _windowsAgentController.SetDeviceApiKey(guid, apiKey, orgItemId);

    public string GetLatestAgentVersionNumber() => _windowsAgentController.GetLatestAgentVersionNumber();

    public string GetAgentLatestVersionByPackageName(string packageName) => _windowsAgentController.GetAgentLatestVersionByPackageName(packageName);

    public void SetUpdateInProcess(Guid guid, bool value, int? orgItemId = null) => _windowsAgentController.SetUpdateInProcess(guid, value, orgItemId);

    public void SendLogsEmail(Guid guid, byte[] file, Guid? mailRequestGuid, int? orgItemId = null) => _windowsAgentController.SendLogsEmail(guid, file, mailRequestGuid, orgItemId);

    public void RemoveDeviceFromAzureIoTHub(Guid deviceGuid, int? orgItemId = null) => _azureIoTController.RemoveDeviceFromAzureIoTHub(deviceGuid, orgItemId);

    public Task<DiagnosticBundleUploadTicket> BeginDiagnosticBundleUpload(Guid deviceGuid, DiagnosticBundleUploadBeginRequest request, int? orgItemId = null) => _windowsAgentController.BeginDiagnosticBundleUpload(deviceGuid, request, orgItemId);

    public Task<bool> CompleteDiagnosticBundleUpload(Guid deviceGuid, DiagnosticBundleUploadCompleteRequest request) => _windowsAgentController.CompleteDiagnosticBundleUpload(deviceGuid, request);

    public Task ReportDiagnosticBundleProgress(Guid deviceGuid, DiagnosticBundleProgressRequest request) => _windowsAgentController.ReportDiagnosticBundleProgress(deviceGuid, request);

    public Task AbandonDiagnosticBundleUpload(Guid deviceGuid, Guid bundleGuid, string reason) => _windowsAgentController.AbandonDiagnosticBundleUpload(deviceGuid, bundleGuid, reason);

    public DeviceAutoDeepDivePolicy GetDeviceAutoDeepDivePolicy(int deviceId) => _windowsAgentController.GetDeviceAutoDeepDivePolicy(deviceId);

    public Task<DeviceDiagnosticBundleInfo[]> GetDeviceDiagnosticBundles(int deviceId, int? orgItemId = null) => _windowsAgentController.GetDeviceDiagnosticBundles(deviceId, orgItemId);

    public Task<List<DeviceTicketInfo>> GetDeviceTickets(int deviceId, bool refresh = false) => _windowsAgentController.GetDeviceTickets(deviceId, refresh);

    public DeviceProcessRingInfo GetDeviceProcessRing(int deviceId) => _windowsAgentController.GetDeviceProcessRing(deviceId);

    public Task<DiagnosticSignatureFleet> GetDiagnosticSignatureFleet(string signature, int days = 14, int? orgItemId = null) => _windowsAgentController.GetDiagnosticSignatureFleet(signature, days, orgItemId);

    public Task<DeviceDiagnosticBundleInfo> GetDeviceDiagnosticBundle(int bundleId, int? orgItemId = null) => _windowsAgentController.GetDeviceDiagnosticBundle(bundleId, orgItemId);

    public Task<DeviceDiagnosticAnalysisInfo> AnalyseDiagnosticBundle(int bundleId, string complaint, int? orgItemId = null, int? ticketId = null) => _windowsAgentController.AnalyseDiagnosticBundle(bundleId, complaint, orgItemId, ticketId);

    public Task<DeviceDiagnosticAnalysisInfo[]> GetDiagnosticBundleAnalyses(int bundleId, int? orgItemId = null) => _windowsAgentController.GetDiagnosticBundleAnalyses(bundleId, orgItemId);

    public Task<DeviceDiagnosticAnalysisInfo> GetLatestDiagnosticBundleAnalysis(int bundleId, int? orgItemId = null) => _windowsAgentController.GetLatestDiagnosticBundleAnalysis(bundleId, orgItemId);

    public Task<DeviceDiagnosticTimelineInfo> GetLatestDiagnosticBundleTimeline(int bundleId, int? orgItemId = null) => _windowsAgentController.GetLatestDiagnosticBundleTimeline(bundleId, orgItemId);

    public Task<DiagnosticBundleArtifact> GetDiagnosticBundleArtifact(int bundleId, string path, int? orgItemId = null) => _windowsAgentController.GetDiagnosticBundleArtifact(bundleId, path, orgItemId);

    public Task<bool> DeleteDiagnosticBundleAnalysis(int analysisId, int? orgItemId = null) => _windowsAgentController.DeleteDiagnosticBundleAnalysis(analysisId, orgItemId);

    public Task<bool> DeleteDeviceDiagnosticBundle(int bundleId, int? orgItemId = null) => _windowsAgentController.DeleteDeviceDiagnosticBundle(bundleId, orgItemId);

    public Task<DiagnosticAnalysisFeedback> SubmitDiagnosisFeedback(int analysisId, DiagnosisFeedbackVerdict verdict, string actualCause, int? orgItemId = null) => _windowsAgentController.SubmitDiagnosisFeedback(analysisId, verdict, actualCause, orgItemId);

    public Task<DiagnosticAnalysisFeedback[]> GetDiagnosisFeedback(int analysisId, int? orgItemId = null) => _windowsAgentController.GetDiagnosisFeedback(analysisId, orgItemId);

    public Task<DiagnosticBundleDownloadLink> CreateDiagnosticBundleDownloadLink(int bundleId, string sendTo, int? orgItemId = null) => _windowsAgentController.CreateDiagnosticBundleDownloadLink(bundleId, sendTo, orgItemId);

    public Task<DiagnosticBundleRedemption> GetDiagnosticBundleDirectDownload(int bundleId, int? orgItemId = null) => _windowsAgentController.GetDiagnosticBundleDirectDownload(bundleId, orgItemId);

    public Task<DiagnosticBundleAssistantLink> GetDiagnosticBundleAssistantLink(int bundleId, int? orgItemId = null) => _windowsAgentController.GetDiagnosticBundleAssistantLink(bundleId, orgItemId);

    public Task<DiagnosticBundleRedemption> RedeemDiagnosticBundlePublicLink(string linkCode, string ipAddress) => _windowsAgentController.RedeemDiagnosticBundlePublicLink(linkCode, ipAddress);

    public Task<DiagnosticBundleRedemption> RedeemDiagnosticBundleDownloadLink(Guid tokenGuid, string pincode) => _windowsAgentController.RedeemDiagnosticBundleDownloadLink(tokenGuid, pincode);

    public TelemetryInfo[] GetTelemetry(int deviceId, DateTime dateStart, DateTime dateEnd) => _windowsAgentController.GetTelemetry(deviceId, dateStart, dateEnd);

    public string GetTelemetryTokenPublicKey() => _telemetryHubTokenService.GetTelemetryTokenPublicKey();

    public TelemetryRelayStatus GetTelemetryRelayStatus() => _telemetryRelay.GetTelemetryRelayStatus();

    public TelemetryHubTokenResult GetTelemetryHubToken(int deviceId, string subject) => _telemetryHubTokenService.GetTelemetryHubToken(deviceId, subject);

    public string GetGeoLocationApiKey() => _windowsAgentController.GetGeoLocationApiKey();

    public Task<decimal[]> GeocodeOrganizationLocation(int orgItemId, int organizationLocationId) => _windowsAgentController.GeocodeOrganizationLocation(orgItemId, organizationLocationId);

    public bool IsRemoteAdUser(int accountId) => _remoteAdController.IsRemoteAdUser(accountId);

    public void UpdateDeviceExclusionReasonData(int deviceId, bool excludeFromIntuneCompliance, string exclusionReason, int? exclusionReasonUpdatedBy) => _windowsAgentController.UpdateDeviceExclusionReasonData(deviceId, excludeFromIntuneCompliance, exclusionReason, exclusionReasonUpdatedBy);

    public string GetUniqueDeviceName(int deviceId) => _windowsAgentController.GetUniqueDeviceName(deviceId);

    public DeviceRenamedResult DeviceRenamed(Guid deviceGuid, string name, int? orgItemId = null) => _windowsAgentController.DeviceRenamed(deviceGuid, name, orgItemId);

    public DeviceLocalUsersPaged GetDeviceLocalUsers(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _windowsAgentController.GetDeviceLocalUsers(deviceId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public DeviceLocalGroupsPaged GetDeviceLocalGroups(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _windowsAgentController.GetDeviceLocalGroups(deviceId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public DeviceLocalUser GetDeviceLocalUser(Guid id) => _windowsAgentController.GetDeviceLocalUser(id);

    public DeviceLocalGroup GetDeviceLocalGroup(Guid id) => _windowsAgentController.GetDeviceLocalGroup(id);

    public List<DeviceLocalGroup> GetDeviceLocalGroupsForUser(Guid localUserId) => _windowsAgentController.GetDeviceLocalGroupsForUser(localUserId);

    public DeviceLocalUser[] GetDeviceUsersForLocalGroup(Guid localGroupId) => _windowsAgentController.GetDeviceUsersForLocalGroup(localGroupId);

    public void SetLocalUsersInfo(int deviceId, LocalUsersInfo localUsersInfo) => _windowsAgentController.SetLocalUsersInfo(deviceId, localUsersInfo);

    public void DeleteLocalUserCommand(Guid localUserId) => _windowsAgentController.DeleteLocalUserCommand(localUserId);

    public void DeleteLocalGroupCommand(Guid groupId) => _windowsAgentController.DeleteLocalGroupCommand(groupId);

    public void UpdateLocalUserCommand(DeviceLocalUserToUpdate deviceLocalUserToUpdate) => _windowsAgentController.UpdateLocalUserCommand(deviceLocalUserToUpdate);

    public void UpdateLocalGroupCommand(DeviceLocalGroup deviceLocalGroup) => _windowsAgentController.UpdateLocalGroupCommand(deviceLocalGroup);

    public void ResetPasswordLocalUserCommand(Guid localUserId, string newPassword) => _windowsAgentController.ResetPasswordLocalUserCommand(localUserId, newPassword);

    public void AddUserToLocalGroupCommand(int deviceId, Guid groupId, Guid userId) => _windowsAgentController.AddUserToLocalGroupCommand(deviceId, groupId, userId);

    public void DeleteUserFromGroupCommand(int deviceId, Guid groupId, Guid userId) => _windowsAgentController.DeleteUserFromGroupCommand(deviceId, groupId, userId);

    public byte[] GenerateDevicesLocalUsersReportExcel(int itemId) => _windowsAgentController.GenerateDevicesLocalUsersReportExcel(itemId);

    public void GenerateAllDevicesLocalUsersReportAndSendEmail(string emailToNotify) => _windowsAgentController.GenerateAllDevicesLocalUsersReportAndSendEmail(emailToNotify);

    public HeartbeatCommandFlag GetHeartbeatCommandFlag(int deviceId) => _windowsAgentController.GetHeartbeatCommandFlag(deviceId);

    public HeartbeatCommandFlag GetHeartbeatCommandFlagByGuid(Guid guid) => _windowsAgentController.GetHeartbeatCommandFlagByGuid(guid);

    public void RemoveHeartbeatCommandFlagByGuid(Guid guid, HeartbeatCommandFlag flag) => _windowsAgentController.RemoveHeartbeatCommandFlagByGuid(guid, flag);

    public DeviceCommandInfo[] GetDeviceCommandsByDeviceId(int deviceId) => _windowsAgentController.GetDeviceCommandsByDeviceId(deviceId);

    public string GetScreenConnectFrameUrl(int deviceId, Guid deviceGuid, string screenConnectId, string clientIp, string userName) => _windowsAgentController.GetScreenConnectFrameUrl(deviceId, deviceGuid, screenConnectId, clientIp, userName);

    public ScreenConnectTelemetry[] GetScreenConnectTimeLineTelemetry(Guid deviceGuid, string sessionId, DateTime startDate, DateTime endDate) => _windowsAgentController.GetScreenConnectTimeLineTelemetry(deviceGuid, sessionId, startDate, endDate);

    public int RepairSettings(int deviceId) => _windowsAgentController.RepairSettings(deviceId);

    public int RebootDevice(int deviceId) => _windowsAgentController.RebootDevice(deviceId);

    public int ResetAipSettings(int deviceId) => _windowsAgentController.ResetAipSettings(deviceId);

    public int AddDeviceLog(int deviceId, WriteLogCommandLogType logType, string source, string message) => _windowsAgentController.AddDeviceLog(deviceId, logType, source, message);

    public int UpdateAgent(int deviceId) => _windowsAgentController.UpdateAgent(deviceId);

    public int InstallUpdates(int deviceId) => _windowsAgentController.InstallUpdates(deviceId);

    public int HideWindowsUpdate(int deviceId, string updateTitle) => _windowsAgentController.HideWindowsUpdate(deviceId, updateTitle);

    public void RemediateWindowsUpdate(int deviceId) => _windowsAgentController.RemediateWindowsUpdate(deviceId);

    public void RebuildWmiRepository(int deviceId) => _windowsAgentController.RebuildWmiRepository(deviceId);

    public void RecheckCloudUpdateStatus(int deviceId) => _windowsAgentController.RecheckCloudUpdateStatus(deviceId);

    public int SendDeleteDeviceCommand(int deviceId) => _windowsAgentController.SendDeleteDeviceCommand(deviceId);

    public int SendFirewallCommand(int deviceId, FirewallCommand command) => _windowsAgentController.SendFirewallCommand(deviceId, command);

    public int SetInfo(int deviceId, string info) => _windowsAgentController.SetInfo(deviceId, info);

    public int GetLocationByIPAddress(string ipAddress, int orgItemId) => _windowsAgentController.GetLocationByIPAddress(ipAddress, orgItemId);

    public void DeleteDevice(Guid guid) => _windowsAgentController.DeleteDevice(guid);

    public void RenameDevice(int deviceId, string name) => _windowsAgentController.RenameDevice(deviceId, name);

    public void ReinstallScreenConnectClient(int id) => _windowsAgentController.ReinstallScreenConnectClient(id);

    public void SendLogs(string email, int id, DiagnosticCollectionProfile profile = DiagnosticCollectionProfile.Standard, bool generateDiagnosis = false, string complaint = null, int? ticketId = null) => _windowsAgentController.SendLogs(email, id, profile, generateDiagnosis, complaint, ticketId);

    public void RequestDeviceDiagnostics(int deviceId, DiagnosticCollectionProfile profile = DiagnosticCollectionProfile.Triage, bool generateDiagnosis = true, string complaint = null, int? ticketId = null) => _windowsAgentController.RequestDeviceDiagnostics(deviceId, profile, generateDiagnosis, complaint, ticketId);

    public Task<DiagnosticProfileRecommendation> GetRecommendedDiagnosticProfile(int deviceId, string complaint = null) => _windowsAgentController.GetRecommendedDiagnosticProfile(deviceId, complaint);

    public void SetFriendlyName(int deviceId, string friendlyName) => _windowsAgentController.SetFriendlyName(deviceId, friendlyName);

    public void UpdateDeviceName(int deviceId, string name) => _windowsAgentController.UpdateDeviceName(deviceId, name);

    public Task UnmapDrives(int id) => _windowsAgentController.UnmapDrives(id);

    public Task RemapDrives(int id) => _windowsAgentController.RemapDrives(id);

    public Task<TimeSpan?> GetUpTime(int deviceId) => _windowsAgentController.GetUpTime(deviceId);

    public bool AnyMappedRemoteAdUser(int deviceId) => _remoteAdController.AnyMappedRemoteAdUser(deviceId);

    public RemoteAdUsersPaged GetRemoteAdUsersPaged(int deviceId, bool isImported, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool withInfo) => _remoteAdController.GetRemoteAdUsersPaged(deviceId, isImported, filterColumn, filterValue, sortColumn, startRow, maximumRows, withInfo);

    public RemoteAdUser GetRemoteAdUser(int deviceId, int userId) => _remoteAdController.GetRemoteAdUser(deviceId, userId);

    public void UpdateRemoteAdUsers(int deviceId, List<OrganizationUser> users) => _remoteAdController.UpdateRemoteAdUsers(deviceId, users);

    public void SetDeviceRemoteAd(int deviceId, bool isEnabled) => _remoteAdController.SetDeviceRemoteAd(deviceId, isEnabled);

    public void ImportRemoteAdUsers(int deviceId, List<int> userIds, bool autoMapping) => _remoteAdController.ImportRemoteAdUsers(deviceId, userIds, autoMapping);

    public void DetachRemoteAdUsers(int deviceId, List<int> userIds) => _remoteAdController.DetachRemoteAdUsers(deviceId, userIds);

    public void AddNewRemoteUsers(int deviceId, List<int> userIds, string domainName, int levelId) => _remoteAdController.AddNewRemoteUsers(deviceId, userIds, domainName, levelId);

    public void MapRemoteAdUsers(int deviceId, int remoteUserId, int localUserId) => _remoteAdController.MapRemoteAdUsers(deviceId, remoteUserId, localUserId);

    public void UpdateRemoteAdUser(int deviceId, RemoteAdUserEditModel user) => _remoteAdController.UpdateRemoteAdUser(deviceId, user);

    public RemoteAdUserEditModel GetRemoteAdUserEditModel(int deviceId, int accountId) => _remoteAdController.GetRemoteAdUserEditModel(deviceId, accountId);

    public void UnmapRemoteAdUsers(int deviceId, int remoteUserId) => _remoteAdController.UnmapRemoteAdUsers(deviceId, remoteUserId);

    public void SetDeviceSettings(int deviceId, DeviceSettings settings) => _windowsAgentController.SetDeviceSettings(deviceId, settings);

    public DeviceSettings GetDeviceSettingsWithPolicies(int deviceId) => _windowsAgentController.GetDeviceSettingsWithPolicies(deviceId);

    public DeviceSettings GetDeviceSettings(int deviceId) => _windowsAgentController.GetDeviceSettings(deviceId);

    public BackupReportPolicy GetDeviceBackupReportPolicy(int deviceId) => _windowsAgentController.GetDeviceBackupReportPolicy(deviceId);

    public void UpdateDeviceSettingsAdLastLoginResult(Guid guid, bool result, string message) => _windowsAgentController.UpdateDeviceSettingsAdLastLoginResult(guid, result, message);

    public void UpdateDeviceSettingsVeeamLastConnectResult(Guid guid, bool result, string message) => _windowsAgentController.UpdateDeviceSettingsVeeamLastConnectResult(guid, result, message);

    public DeviceSettings GetDeviceSettingsByGuid(Guid guid) => _windowsAgentController.GetDeviceSettingsByGuid(guid);

    public void ResetVeeamCheckpoint(int deviceId) => _windowsAgentController.ResetVeeamCheckpoint(deviceId);

    public void ForceVeeamSync(int deviceId) => _windowsAgentController.ForceVeeamSync(deviceId);

    public void SyncBackups(Guid deviceGuid, BackupPackage package) => _windowsAgentController.SyncBackups(deviceGuid, package);

    public void SyncVeeamO365Backups(Guid deviceGuid, VeeamO365Package package) => _windowsAgentController.SyncVeeamO365Backups(deviceGuid, package);

    public BackupTimeMark GetBackupTimeMark(Guid deviceGuid) => _windowsAgentController.GetBackupTimeMark(deviceGuid);

    public List<UserInfo> GetDeviceBackupUsers() => _windowsAgentController.GetDeviceBackupUsers();

    public DataTable GetDeviceBackupMetrics(int? userId) => _windowsAgentController.GetDeviceBackupMetrics(userId);

    public DataTable GetDeviceBackupMetricDetails(int? userId, BackupReportMetric metric) => _windowsAgentController.GetDeviceBackupMetricDetails(userId, metric);

    public BackupReportPolicy GetBackupReportPolicyByDate(int? userId, DateTime date) => _windowsAgentController.GetBackupReportPolicyByDate(userId, date);

    public DateTime? GetLatestDeviceBackupReportDate() => _windowsAgentController.GetLatestDeviceBackupReportDate();

    public BackupReportEvent[] GetBackupReportEvents(BackupReportViewType viewType, int? userId, DateTime start, DateTime end) => _windowsAgentController.GetBackupReportEvents(viewType, userId, start, end);

    public DataTable GetBackupReportObjectsByDate(int? userId, DateTime date, int? result, int? category, BackupReportMetric metric) => _windowsAgentController.GetBackupReportObjectsByDate(userId, date, result, category, metric);

    public DataTable GetBackupReportObjectCopies(int deviceId, int objectId, int? result) => _windowsAgentController.GetBackupReportObjectCopies(deviceId, objectId, result);

    public DataTable GetObjectHistory(int deviceId, Guid objectId, DateTime date) => _windowsAgentController.GetObjectHistory(deviceId, objectId, date);

    public DataTable GetObjectBriefHistory(int deviceId, Guid objectId, DateTime date) => _windowsAgentController.GetObjectBriefHistory(deviceId, objectId, date);

    public BackupRestorePoint[] GetBackupReportCopyRestorePoints(int deviceId, int copyId) => _windowsAgentController.GetBackupReportCopyRestorePoints(deviceId, copyId);

    public BackupJob GetBackupJob(int deviceId, Guid id) => _windowsAgentController.GetBackupJob(deviceId, id);

    public BackupJobSession GetBackupJobSession(int deviceId, Guid id) => _windowsAgentController.GetBackupJobSession(deviceId, id);

    public BackupStorage GetBackupStorage(int deviceId, Guid sessionId) => _windowsAgentController.GetBackupStorage(deviceId, sessionId);

    public BackupRestorePointWithObject[] GetBackupRestorePoints(int deviceId, Guid storageId, DateTime date) => _windowsAgentController.GetBackupRestorePoints(deviceId, storageId, date);

    public BackupReportNotificationSettings GetNotificationSettings(int userId) => _windowsAgentController.GetNotificationSettings(userId);

    public void SetNotificationSettings(int userId, BackupReportNotificationSettings settings) => _windowsAgentController.SetNotificationSettings(userId, settings);

    public VeeamO365ReportObjectRow[] GetVeeamO365ReportObjectsByDate(int? userId, DateTime date, BackupReportObjectResult? result, BackupReportObjectCategory? category) => _windowsAgentController.GetVeeamO365ReportObjectsByDate(userId, date, result, category);

    public BackupReportObjectHistoryItem GetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, DateTime? date) => _windowsAgentController.GetLastBackupReportObjectHistoryItem(deviceId, objectId, date);

    public void SetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, BackupReportObjectHistoryItem item) => _windowsAgentController.SetLastBackupReportObjectHistoryItem(deviceId, objectId, item);

    public PagedData<VeeamO365ReportObjectSessionRow> GetVeeamO365ReportObjectSessions(int pageIndex, int pageSize, int reportId) => _windowsAgentController.GetVeeamO365ReportObjectSessions(pageIndex, pageSize, reportId);

    public Task SetVeeamO365ObjectArchived(int deviceId, string veeamId, bool archived) => _windowsAgentController.SetVeeamO365ObjectArchived(deviceId, veeamId, archived);

    public Task<VeeamO365ObjectEditModel> GetVeeamO365ObjectEditModel(int deviceId, string veeamId) => _windowsAgentController.GetVeeamO365ObjectEditModel(deviceId, veeamId);

    public Task SetVeeamO365ObjectEditModel(VeeamO365ObjectEditModel model) => _windowsAgentController.SetVeeamO365ObjectEditModel(model);

    public List<RemoteAdUser> GetOrgUserRemoteUsers(int itemId, int orgUserId) => _remoteAdController.GetOrgUserRemoteUsers(itemId, orgUserId);

    public Task<byte[]> GenerateDevicesReportFile(int itemId, int packageId, string directory, string file, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation) => _windowsAgentController.GenerateDevicesReportFile(itemId, packageId, directory, file, excludeDeviceStorage, organizationLocationId, groupByLocation);

    public byte[] GenerateUnknownLocationsDevicesReportFile(int itemId, int packageId, string directory, string file) => _windowsAgentController.GenerateUnknownLocationsDevicesReportFile(itemId, packageId, directory, file);

    public Task<byte[]> GenerateMissingUpdatesReportFile(int itemId, int packageId, string directory, string file) => _windowsAgentController.GenerateMissingUpdatesReportFile(itemId, packageId, directory, file);

    public byte[] GenerateDevicesSoftwareReportFile(int itemId, int packageId, string directory, string file) => _windowsAgentController.GenerateDevicesSoftwareReportFile(itemId, packageId, directory, file);

    public List<DeviceInfo> GetAdSyncEnabledDevices(int itemId) => _windowsAgentController.GetAdSyncEnabledDevices(itemId);

    public DeviceTwin GetIoTTwin(int deviceId) => _azureIoTController.GetIoTTwin(deviceId);

    public void UpdateIoTDesiredProperies(int deviceId, List<TwinProperty> desiredProperties) => _azureIoTController.UpdateIoTDesiredProperies(deviceId, desiredProperties);

    public DataTable GetWinAgentSettingsDataSource(int? itemId) => _windowsAgentController.GetWinAgentSettingsDataSource(itemId);

    public WinAgentSettings GetWinAgentSettings(int id) => _windowsAgentController.GetWinAgentSettings(id);

    public WinAgentSettings GetWinAgentSettingsDefault() => _windowsAgentController.GetWinAgentSettingsDefault();

    public int CreateOrUpdateWinAgentSettings(WinAgentSettings winAgentSettings) => _windowsAgentController.CreateOrUpdateWinAgentSettings(winAgentSettings);

    public void DeleteWinAgentSettings(int id) => _windowsAgentController.DeleteWinAgentSettings(id);

    public void ResetWinAgentSettings(int itemId, int settingId) => _windowsAgentController.ResetWinAgentSettings(itemId, settingId);

    public Task SetDeviceWinAgentSettings(int deviceId, int? settingId) => _windowsAgentController.SetDeviceWinAgentSettings(deviceId, settingId);

    public List<AppEntity> GetInstallersByDeviceGuid(Guid deviceGuid) => _windowsAgentController.GetInstallersByDeviceGuid(deviceGuid);

    public WinAgentSettings GetWinAgentSettingsByDeviceGuidType(Guid guid, DeviceType deviceType) => _windowsAgentController.GetWinAgentSettingsByDeviceGuidType(guid, deviceType);

    public WinAgentSettings GetWinAgentSettingsByDeviceGuid(Guid guid, bool includePasswords) => _windowsAgentController.GetWinAgentSettingsByDeviceGuid(guid, includePasswords);

    public OrganizationDeviceSettings GetOrganizationDeviceSettingsByLogin(DeviceType deviceType, string login) => _windowsAgentController.GetOrganizationDeviceSettingsByLogin(deviceType, login);

    public OrganizationDeviceSettings GetOrganizationDeviceSettingsByDeviceGuid(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.GetOrganizationDeviceSettingsByDeviceGuid(deviceGuid, orgItemId);

    public OrganizationDeviceSettings GetOrganizationDeviceSettingsBySettingId(int itemId, int? settingId, DeviceType deviceType) => _windowsAgentController.GetOrganizationDeviceSettingsBySettingId(itemId, settingId, deviceType);

    public List<WinAgentSettingsDataModel> GetWinAgentSettingsDataList(int? itemId) => _windowsAgentController.GetWinAgentSettingsDataList(itemId);

    public AzureLogAnalyticsWorkspace[] GetAzureLogAnalyticsWorkspaces(int itemId) => _windowsAgentController.GetAzureLogAnalyticsWorkspaces(itemId);

    public AzureLogAnalyticsWorkspace GetAzureLogAnalyticsWorkspace(int id) => _windowsAgentController.GetAzureLogAnalyticsWorkspace(id);

    public int CreateAzureLogAnalyticsWorkspace(AzureLogAnalyticsWorkspace workspace) => _windowsAgentController.CreateAzureLogAnalyticsWorkspace(workspace);

    public void UpdateAzureLogAnalyticsWorkspace(AzureLogAnalyticsWorkspace workspace) => _windowsAgentController.UpdateAzureLogAnalyticsWorkspace(workspace);

    public void DeleteAzureLogAnalyticsWorkspace(int id) => _windowsAgentController.DeleteAzureLogAnalyticsWorkspace(id);

    public bool IsLogAnalyticsPolicyEnabled() => _windowsAgentController.IsLogAnalyticsPolicyEnabled();

    public VeeamO365JobSession GetVeeamO365JobSession(int id) => _windowsAgentController.GetVeeamO365JobSession(id);

    public VeeamO365Job GetVeeamO365Job(int id) => _windowsAgentController.GetVeeamO365Job(id);

    public OsServicingCatalog GetOsServicingCatalog() => _windowsAgentController.GetOsServicingCatalog();

    public OsServicingRefreshResult SetOsServicingFamily(OsServicingFamilyUpdate update) => _windowsAgentController.SetOsServicingFamily(update);

    public OsServicingRefreshResult DeleteOsServicingFamily(string osName, int major) => _windowsAgentController.DeleteOsServicingFamily(osName, major);

    public bool IsDeviceOperationSystemMeetSla(int deviceId) => _windowsAgentController.IsDeviceOperationSystemMeetSla(deviceId);

    public Dictionary<DeviceFilterStatus, int> GetDeviceGridStatusFilters(DevicesFilter filter) => _windowsAgentController.GetDeviceGridStatusFilters(filter);

    public Dictionary<DevicePropertyFilter, Dictionary<string, int>> GetDeviceGridPropertyFilters(DevicesFilter filter) => _windowsAgentController.GetDeviceGridPropertyFilters(filter);

    public DeviceFacets GetDeviceFacets(DevicesFilter filter, string[] facets) => _windowsAgentController.GetDeviceFacets(filter, facets);

    public DevicesPaged GetDevicesPagedByFilter(DevicesFilterPaged filter) => _windowsAgentController.GetDevicesPagedByFilter(filter);

    public DeviceSummariesPaged GetDeviceSummariesByFilter(DevicesFilterPaged filter) => _windowsAgentController.GetDeviceSummariesByFilter(filter);

    public DeviceSummary[] GetDeviceSummariesByIds(int[] deviceIds) => _windowsAgentController.GetDeviceSummariesByIds(deviceIds);

    public DeviceProjectionsPaged GetDeviceProjectionsByFilter(DevicesFilterPaged filter, string[] fields) => _windowsAgentController.GetDeviceProjectionsByFilter(filter, fields);

    public DeviceUpdateDiagnosticsResult GetDeviceUpdateDiagnostics(DevicesFilterPaged filter) => _windowsAgentController.GetDeviceUpdateDiagnostics(filter);

    public Task<DeviceMapInfo[]> GetDevicesOnMapByFilter(DevicesFilterPaged filter, bool geoLocationApiEnabled) => _windowsAgentController.GetDevicesOnMapByFilter(filter, geoLocationApiEnabled);

    public int GetDevicesCountByOrgItemId(int orgItemId) => _windowsAgentController.GetDevicesCountByOrgItemId(orgItemId);

    public OrganizationLocation[] GetDevicesOrgLocations(DevicesFilter filter) => _windowsAgentController.GetDevicesOrgLocations(filter);

    public OrganizationUser[] GetDeviceRemoteAccessUsers(int deviceId) => _windowsAgentController.GetDeviceRemoteAccessUsers(deviceId);

    public void SetDeviceRemoteAccessUsers(int deviceId, int[] accountIds) => _windowsAgentController.SetDeviceRemoteAccessUsers(deviceId, accountIds);

    public void AddDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds) => _windowsAgentController.AddDeviceRemoteAccessUsers(deviceIds, accountIds);

    public void RemoveDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds) => _windowsAgentController.RemoveDeviceRemoteAccessUsers(deviceIds, accountIds);

    public DeviceInfoLiteExt[] GetDevicesByRemoteAccessAccountId(int accountId) => _windowsAgentController.GetDevicesByRemoteAccessAccountId(accountId);

    public Task<ApplicationInfo> GetApplicationById(int? orgItemId, int id) => _windowsAgentController.GetApplicationById(orgItemId, id);

    public Task<PagedData<ApplicationInfo>> GetApplicationsPaged(int? orgItemId, bool isIntuneAppsOnly, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy) => _windowsAgentController.GetApplicationsPaged(orgItemId, isIntuneAppsOnly, pageSize, pageIndex, searchColumn, searchInput, orderBy);

    public Task<Dictionary<int, int>> GetApplicationIdsByIntuneAppIds(int? orgItemId, int[] intuneAppIds) => _windowsAgentController.GetApplicationIdsByIntuneAppIds(orgItemId, intuneAppIds);

    public Task<PagedData<ApplicationDeviceInfo>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy) => _windowsAgentController.GetApplicationDevicesPaged(orgItemId, applicationId, pageSize, pageIndex, searchColumn, searchInput, orderBy);

    public Task<byte[]> ExportApplications(int? orgItemId) => _windowsAgentController.ExportApplications(orgItemId);

    public Task<byte[]> ExportApplicationDevices(int? orgItemId, int applicationId) => _windowsAgentController.ExportApplicationDevices(orgItemId, applicationId);

    public Task<List<DeviceAppGroupInfo>> GetDeviceAppGroups() => _windowsAgentController.GetDeviceAppGroups();

    public Task<DeviceAppGroupInfo> GetDeviceAppGroup(int id) => _windowsAgentController.GetDeviceAppGroup(id);

    public Task<int> CreateDeviceAppGroup(DeviceAppGroupInfo info) => _windowsAgentController.CreateDeviceAppGroup(info);

    public Task UpdateDeviceAppGroup(DeviceAppGroupInfo info) => _windowsAgentController.UpdateDeviceAppGroup(info);

    public Task DeleteDeviceAppGroup(int id) => _windowsAgentController.DeleteDeviceAppGroup(id);

    public Task AddAppsToDeviceAppGroup(int groupId, string[] appNames) => _windowsAgentController.AddAppsToDeviceAppGroup(groupId, appNames);

    public Task RemoveAppsFromDeviceAppGroup(int groupId, string[] appNames) => _windowsAgentController.RemoveAppsFromDeviceAppGroup(groupId, appNames);

    public Task<Dictionary<string, DeviceAppGroupAppInfo>> GetDeviceAppGroupMembershipByAppNames(string[] appNames) => _windowsAgentController.GetDeviceAppGroupMembershipByAppNames(appNames);

    public bool AnyRemoteAdDevice(int orgItemId) => _remoteAdController.AnyRemoteAdDevice(orgItemId);

    public bool CheckDevicesAccess(int orgItemId) => _windowsAgentController.CheckDevicesAccess(orgItemId);

    public DeviceActiveUsersHistoryItem[] GetLoginHistoryByLocalUserId(Guid localUserId) => _windowsAgentController.GetLoginHistoryByLocalUserId(localUserId);

    public Task<UnmanagedDevicesPaged> GetUnmanagedDevices(UnmanagedDevicesFilterPaged filter) => _windowsAgentController.GetUnmanagedDevices(filter);

    public Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds) => _windowsAgentController.DeleteUnmanagedDevices(orgItemId, devicesIds);

    public void RunWindowsDiskCleanup(int deviceId) => _windowsAgentController.RunWindowsDiskCleanup(deviceId);

    public Task RunWingetUpdates(int deviceId) => _windowsAgentController.RunWingetUpdates(deviceId);

    public Task AddApplicationsToBlockList(int? orgItemId, int[] applicationIds) => _windowsAgentController.AddApplicationsToBlockList(orgItemId, applicationIds);

    public Task RemoveApplicationsFromBlockList(int? orgItemId, int[] applicationIds) => _windowsAgentController.RemoveApplicationsFromBlockList(orgItemId, applicationIds);

    public DeviceInfoLite GetDeviceLite(Guid guid, bool? deleted) => _windowsAgentController.GetDeviceLite(guid, deleted);

    public DeviceInfoLite GetDeviceLiteForOrg(Guid guid, int orgItemId) => _windowsAgentController.GetDeviceLiteForOrg(guid, orgItemId);

    public bool IsDeviceDeletedInOrg(Guid guid, int orgItemId) => _windowsAgentController.IsDeviceDeletedInOrg(guid, orgItemId);

    public bool IsOrganizationItem(int serviceItemId, string entryPoint, Guid? deviceGuid = null) => _windowsAgentController.IsOrganizationItem(serviceItemId, entryPoint, deviceGuid);

    public void EnsureDeviceForOrg(Guid guid, int orgItemId) => _windowsAgentController.EnsureDeviceForOrg(guid, orgItemId);

    public void RecoverDeletedDevice(int deviceId) => _windowsAgentController.RecoverDeletedDevice(deviceId);

    public DeviceInfoLiteApiKey GetDeviceLiteWithApiKey(Guid guid) => _windowsAgentController.GetDeviceLiteWithApiKey(guid);

    public DeviceInfoLiteApiKey GetDeviceLiteWithApiKeyForOrg(Guid guid, int orgItemId) => _windowsAgentController.GetDeviceLiteWithApiKeyForOrg(guid, orgItemId);

    public Task SetDeviceApplications(int deviceId, List<DeviceInfo_App> applications) => _windowsAgentController.SetDeviceApplications(deviceId, applications);

    public int CreateDeviceForApiKey(Guid guid, int orgItemId) => _windowsAgentController.CreateDeviceForApiKey(guid, orgItemId);

    public void UpdateScreenConnectId(Guid guid, string clientId) => _windowsAgentController.UpdateScreenConnectId(guid, clientId);

    public string GetWsusCertificate(Guid guid) => _windowsAgentController.GetWsusCertificate(guid);

    public void UpdateDeviceSettingsVeeamO365LastConnectResult(Guid guid, bool result, string message) => _windowsAgentController.UpdateDeviceSettingsVeeamO365LastConnectResult(guid, result, message);

    public int? GetDeviceOrgItemId(Guid deviceGuid) => _windowsAgentController.GetDeviceOrgItemId(deviceGuid);

    public DeviceDefenderStats GetDeviceDefenderStats(int deviceId) => _windowsAgentController.GetDeviceDefenderStats(deviceId);

    public DeviceDefenderRecommendation[] GetDeviceDefenderRecommendations(int deviceId) => _windowsAgentController.GetDeviceDefenderRecommendations(deviceId);

    public DeviceDefenderVulnerability[] GetDeviceDefenderVulnerabilities(int deviceId) => _windowsAgentController.GetDeviceDefenderVulnerabilities(deviceId);

    public PagedData<DeviceDexEvent> GetDeviceDexEvents(int deviceId, DateTime dateStart, DateTime dateEnd, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _windowsAgentController.GetDeviceDexEvents(deviceId, dateStart, dateEnd, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public DeviceDexSummary GetDeviceDexSummary(int deviceId, DateTime dateStart, DateTime dateEnd) => _windowsAgentController.GetDeviceDexSummary(deviceId, dateStart, dateEnd);

    public Task<DeviceStatsRollup> GetDeviceStats(int deviceId) => _windowsAgentController.GetDeviceStats(deviceId);

    public DexRollupIssue? GetDeviceRollupIssue(int deviceId) => _windowsAgentController.GetDeviceRollupIssue(deviceId);

    public Task<DeviceStatsYearlySummary> GetDeviceStatsYearly(int deviceId) => _windowsAgentController.GetDeviceStatsYearly(deviceId);

    public TelemetryAggregation[] GetTelemetryAggregated(int deviceId, DateTime dateStart, DateTime dateEnd, string[] metrics, string bucket, string stat) => _windowsAgentController.GetTelemetryAggregated(deviceId, dateStart, dateEnd, metrics, bucket, stat);

    public DexEventCounts GetDeviceDexEventCounts(int deviceId, DateTime dateStart, DateTime dateEnd, string groupBy, int? minSeverity) => _windowsAgentController.GetDeviceDexEventCounts(deviceId, dateStart, dateEnd, groupBy, minSeverity);

    public DeviceDexSummary[] GetDeviceDexSummariesByFilter(DevicesFilterPaged filter, DateTime dateStart, DateTime dateEnd) => _windowsAgentController.GetDeviceDexSummariesByFilter(filter, dateStart, dateEnd);

    public DeviceAzureAdMigrationLogInfo[] GetDeviceAzureAdMigrationLog(int deviceId) => _windowsAgentController.GetDeviceAzureAdMigrationLog(deviceId);

    public AutopatchDeviceStatus GetAutopatchDeviceStatus(int deviceId) => _windowsAgentController.GetAutopatchDeviceStatus(deviceId);

    public Task<string[]> GetApplicationsWithBlockedUpdates(Guid deviceGuid) => _windowsAgentController.GetApplicationsWithBlockedUpdates(deviceGuid);

    public Task<byte[]> ExportUnmanagedDevices(int orgItemId, UnmanagedDevicesFilterPaged filter) => _windowsAgentController.ExportUnmanagedDevices(orgItemId, filter);

    public void SendRebootRequiredLetter(List<DeviceInfo_AppUpdateInfo> appsUpdateInfo, int deviceId) => _windowsAgentController.SendRebootRequiredLetter(appsUpdateInfo, deviceId);

    public Task<int[]> GetDeviceNotificationGroups(int deviceId) => _windowsAgentController.GetDeviceNotificationGroups(deviceId);

    public Task<NotificationGroupInfo[]> GetDeviceLinkedGlobalNotificationGroups(int deviceId) => _windowsAgentController.GetDeviceLinkedGlobalNotificationGroups(deviceId);

    public Task<PagedData<DeviceInfo>> GetNotificationGroupDevices(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex) => _windowsAgentController.GetNotificationGroupDevices(notificationGroupId, filterValue, orderBy, pageSize, pageIndex);

    public Task DeleteDeviceNotificationGroupConnection(int deviceId, int notificationGroupId) => _windowsAgentController.DeleteDeviceNotificationGroupConnection(deviceId, notificationGroupId);

    public Task SetDeviceNotificationGroups(int deviceId, int[] notificationGroupIds) => _windowsAgentController.SetDeviceNotificationGroups(deviceId, notificationGroupIds);

    public Task<PagedData<IntuneSetting>> GetIntuneSettings(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType platform, string category) => _windowsAgentController.GetIntuneSettings(templateId, filterColumn, filterValue, orderBy, pageSize, pageIndex, platform, category);

    public Task<PagedData<IntuneSetting>> GetIntuneSettingsForTemplate(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType platform, string category) => _windowsAgentController.GetIntuneSettingsForTemplate(templateId, filterColumn, filterValue, orderBy, pageSize, pageIndex, platform, category);

    public Task UpdateIntuneDeviceTemplate(IntuneDeviceTemplate template) => _windowsAgentController.UpdateIntuneDeviceTemplate(template);

    public Task<int> CreateIntuneDeviceTemplate(IntuneDeviceTemplate template) => _windowsAgentController.CreateIntuneDeviceTemplate(template);

    public Task<IntuneSetting[]> LoadTemplateIntuneCatalogSettings(DeviceIntuneSettings templateIntuneSettings, IntuneSettingsPlatformType platform) => _windowsAgentController.LoadTemplateIntuneCatalogSettings(templateIntuneSettings, platform);

    public Task<IntuneSetting[]> LoadDependentIntuneCatalogSettings(string[] setingsIds) => _windowsAgentController.LoadDependentIntuneCatalogSettings(setingsIds);

    public Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromFile(byte[] fileContent, IntuneSettingsPlatformType platform) => _windowsAgentController.LoadIntuneCatalogSettingsFromFile(fileContent, platform);

    public Task<IntuneSetting[]> GetChildIntuneCatalogSettings(string settingId) => _windowsAgentController.GetChildIntuneCatalogSettings(settingId);

    public Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromTemplates(int[] templateIds, IntuneSettingsPlatformType platform) => _windowsAgentController.LoadIntuneCatalogSettingsFromTemplates(templateIds, platform);

    public Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromBaselineTemplates(IntuneSettingsPlatformType platform) => _windowsAgentController.LoadIntuneCatalogSettingsFromBaselineTemplates(platform);

    public Task<PagedData<IntuneDeviceTemplate>> GetIntuneDeviceTemplates(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType[] platforms) => _windowsAgentController.GetIntuneDeviceTemplates(filterValue, orderBy, pageSize, pageIndex, platforms);

    public Task<string[]> GetIntuneSettingsCategories() => _windowsAgentController.GetIntuneSettingsCategories();

    public Task<IntuneDeviceTemplate> GetIntuneDeviceTemplate(int templateId) => _windowsAgentController.GetIntuneDeviceTemplate(templateId);

    public Task DeleteIntuneDeviceTemplate(int templateId) => _windowsAgentController.DeleteIntuneDeviceTemplate(templateId);

    public WindowsAgentIntuneDeploySettingsView GetWindowsAgentIntuneDeploySettings(int orgItemId) => _windowsAgentController.GetWindowsAgentIntuneDeploySettings(orgItemId);

    public void SetWindowsAgentIntuneDeploySettings(int orgItemId, WindowsAgentIntuneDeploySettingsView settings) => _windowsAgentController.SetWindowsAgentIntuneDeploySettings(orgItemId, settings);

    public Task<PagedData<IntuneAgentlessDeviceProfile>> GetIntuneDeviceAgentlessProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType[] platforms, int orgItemId) => _windowsAgentController.GetIntuneDeviceAgentlessProfiles(filterValue, orderBy, pageSize, pageIndex, platforms, orgItemId);

    public Task<IntuneAgentlessDeviceProfile> GetIntuneAgentlessDeviceProfile(int profileId) => _windowsAgentController.GetIntuneAgentlessDeviceProfile(profileId);

    public Task<int> CreateIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfile profile) => _windowsAgentController.CreateIntuneAgentlessDeviceProfile(profile);

    public Task UpdateIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfile profile) => _windowsAgentController.UpdateIntuneAgentlessDeviceProfile(profile);

    public Task DeleteIntuneAgentlessDeviceProfile(int profileId) => _windowsAgentController.DeleteIntuneAgentlessDeviceProfile(profileId);

    public Task UpdateDeviceAssetId(int deviceId, int? assetId) => _windowsAgentController.UpdateDeviceAssetId(deviceId, assetId);

    public Task<int?> GetDeviceIdByAssetId(int assetId) => _windowsAgentController.GetDeviceIdByAssetId(assetId);

    public Task<DeviceInfo[]> GetDevicesByUserId(int userId, DeviceType? deviceType) => _windowsAgentController.GetDevicesByUserId(userId, deviceType);

    public Task<string> ExportHardwareHash(int orgItemId) => _windowsAgentController.ExportHardwareHash(orgItemId);

    public Task<bool> EnableAzureAdMigration(int deviceId) => _windowsAgentController.EnableAzureAdMigration(deviceId);

    public Task<bool> DisableAzureAdMigration(int deviceId) => _windowsAgentController.DisableAzureAdMigration(deviceId);

    public Task<bool> IsOrgAzureAdMigrationEnabled(int orgItemId) => _windowsAgentController.IsOrgAzureAdMigrationEnabled(orgItemId);

    public Task<byte[]> GenerateJoinAadPackage(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.GenerateJoinAadPackage(deviceGuid, orgItemId);

    public Task CleanupSourceTenantDevice(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.CleanupSourceTenantDevice(deviceGuid, orgItemId);

    public Task OffboardMdeDevice(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.OffboardMdeDevice(deviceGuid, orgItemId);

    public Task<bool> IsSourceTenantDeviceDeleted(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.IsSourceTenantDeviceDeleted(deviceGuid, orgItemId);

    public Task<bool> IsDeviceAutopilotRegistered(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.IsDeviceAutopilotRegistered(deviceGuid, orgItemId);

    public Task<CloudUpdateRingConfirmation> ConfirmCloudUpdateRing(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.ConfirmCloudUpdateRing(deviceGuid, orgItemId);

    public Task SetupTargetTenantDevice(Guid deviceGuid, int? orgItemId = null) => _windowsAgentController.SetupTargetTenantDevice(deviceGuid, orgItemId);

    public Task SetAzureAdMigrationStatus(Guid deviceGuid, AzureAdMigrationStatus status, string description, int? orgItemId = null) => _windowsAgentController.SetAzureAdMigrationStatus(deviceGuid, status, description, orgItemId);

    public Task<byte[]> GetDevicesTemplateReportData(int templateId, int orgItemId) => _windowsAgentController.GetDevicesTemplateReportData(templateId, orgItemId);

    public Task<IEnumerable<WindowsAutopilotTemplate>> GetWindowsAutopilotTemplates(int? orgItemId) => _windowsAgentController.GetWindowsAutopilotTemplates(orgItemId);

    public Task<WindowsAutopilotTemplate> GetWindowsAutopilotTemplate(int? orgItemId, int id) => _windowsAgentController.GetWindowsAutopilotTemplate(orgItemId, id);

    public Task<WindowsAutopilotTemplate> GetWindowsAutopilotTemplateDefault(int? orgItemId) => _windowsAgentController.GetWindowsAutopilotTemplateDefault(orgItemId);

    public Task AddWindowsAutopilotTemplate(WindowsAutopilotTemplate windowsAutopilotTemplate) => _windowsAgentController.AddWindowsAutopilotTemplate(windowsAutopilotTemplate);

    public Task UpdateWindowsAutopilotTemplate(WindowsAutopilotTemplate windowsAutopilotTemplate) => _windowsAgentController.UpdateWindowsAutopilotTemplate(windowsAutopilotTemplate);

    public Task<bool> RemoveWindowsAutopilotTemplate(int? orgItemId, int id) => _windowsAgentController.RemoveWindowsAutopilotTemplate(orgItemId, id);

    public Task<WindowsAutopilotTemplate> CopyWindowsAutopilotTemplate(int? orgItemId, int id) => _windowsAgentController.CopyWindowsAutopilotTemplate(orgItemId, id);

    public Task ResetWindowsAutopilotTemplateToDefault(int? orgItemId, int id) => _windowsAgentController.ResetWindowsAutopilotTemplateToDefault(orgItemId, id);

    public Task<IEnumerable<WindowsAutopilotTemplateLocaleListItem>> GetWindowsAutopilotTemplateLocaleList() => _windowsAgentController.GetWindowsAutopilotTemplateLocaleList();

    public Task<PagedData<IntuneComplianceDevicesProfile>> GetIntuneComplianceProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneCompliancePlatformType[] platforms) => _windowsAgentController.GetIntuneComplianceProfiles(filterValue, orderBy, pageSize, pageIndex, platforms);

    public Task<PagedData<IntuneComplianceAgentlessProfile>> GetIntuneComplianceAgentlessProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneCompliancePlatformType[] platforms, int orgItemId) => _windowsAgentController.GetIntuneComplianceAgentlessProfiles(filterValue, orderBy, pageSize, pageIndex, platforms, orgItemId);

    public Task DeleteIntuneComplianceTemplate(int templateId) => _windowsAgentController.DeleteIntuneComplianceTemplate(templateId);

    public Task<IntuneComplianceSetting[]> GetIntuneComplianceSettings() => _windowsAgentController.GetIntuneComplianceSettings();

    public Task<IntuneComplianceDevicesProfile> GetIntuneComplianceProfile(int templateId) => _windowsAgentController.GetIntuneComplianceProfile(templateId);

    public Task<int> SetIntuneComplianceProfile(IntuneComplianceDevicesProfile profile) => _windowsAgentController.SetIntuneComplianceProfile(profile);

    public Task DeleteIntuneComplianceAgentlessProfile(int profileId) => _windowsAgentController.DeleteIntuneComplianceAgentlessProfile(profileId);

    public Task<int> SetIntuneComplianceAgentlessProfile(IntuneComplianceAgentlessProfile profile) => _windowsAgentController.SetIntuneComplianceAgentlessProfile(profile);

    public Task<IntuneComplianceAgentlessProfile> GetIntuneComplianceAgentlessProfile(int profileId) => _windowsAgentController.GetIntuneComplianceAgentlessProfile(profileId);

    public OrgItemInfo[] GetOrgsWithAgentDevices(int userId) => _windowsAgentController.GetOrgsWithAgentDevices(userId);

    public UpdateDashboardAggregates GetUpdateDashboardAggregates(UpdateDashboardFilter filter) => _windowsAgentController.GetUpdateDashboardAggregates(filter);

    public DeviceUpdateDiagnosticsResult GetDashboardDevicesPaged(UpdateDashboardFilter filter) => _windowsAgentController.GetDashboardDevicesPaged(filter);

    public UpdateDashboardQualityThresholds GetUpdateDashboardQualityThresholds() => _windowsAgentController.GetUpdateDashboardQualityThresholds();

    public int SaveUpdateDashboardQualityThresholds(UpdateDashboardQualityThresholds thresholds) => _windowsAgentController.SaveUpdateDashboardQualityThresholds(thresholds);

    public DexDashboardAggregates GetDexDashboardAggregates(DexDashboardFilter filter) => _windowsAgentController.GetDexDashboardAggregates(filter);

    public DeviceDexDiagnosticsResult GetDexDashboardDevicesPaged(DexDashboardFilter filter) => _windowsAgentController.GetDexDashboardDevicesPaged(filter);

    public DeviceInfo[] GetMyManagedDevices(int accountId) => _windowsAgentController.GetMyManagedDevices(accountId);

    public Task<ManagedDeviceInfo[]> GetMyMobileDevices(int orgItemId) => _windowsAgentController.GetMyMobileDevices(orgItemId);

    public Task<DeviceProblemReportResult> ReportDeviceProblem(Guid guid, int orgItemId, string reporterEmail, string description) => _deviceProblemReports.ReportDeviceProblem(guid, orgItemId, reporterEmail, description);

    public WinAgentSettingsKeyInfo[] GetDeviceSettingsProfileKeys() => _windowsAgentController.GetDeviceSettingsProfileKeys();

    public Task<ProfileSettingsEditResult> UpdateDeviceSettingsProfileValues(int settingsId, WinAgentSettingsValueChange[] changes, string name = null) => _windowsAgentController.UpdateDeviceSettingsProfileValues(settingsId, changes, name);

    public int CopyDeviceSettingsProfile(int sourceSettingsId, string name, int? orgItemId = null) => _windowsAgentController.CopyDeviceSettingsProfile(sourceSettingsId, name, orgItemId);

    public ProfileSettingsEditResult UpdateDeviceSettingValues(int deviceId, DeviceSettingsEdit edit) => _windowsAgentController.UpdateDeviceSettingValues(deviceId, edit);

    public Task<ProfileSettingsEditResult> UpdateIntuneDeviceTemplateSettingValues(int templateId, IntuneSettingValueChange[] changes, string name = null, bool? baselinePolicy = null) => _windowsAgentController.UpdateIntuneDeviceTemplateSettingValues(templateId, changes, name, baselinePolicy);

    public Task<int> CreateIntuneDeviceTemplateWithSettings(string name, IntuneSettingsPlatformType platform, bool baselinePolicy, IntuneSettingValueChange[] settings) => _windowsAgentController.CreateIntuneDeviceTemplateWithSettings(name, platform, baselinePolicy, settings);

    public Task<ProfileSettingsEditResult> UpdateIntuneAgentlessDeviceProfileSettingValues(int profileId, IntuneSettingValueChange[] changes) => _windowsAgentController.UpdateIntuneAgentlessDeviceProfileSettingValues(profileId, changes);

    public Task<int> CreateIntuneAgentlessDeviceProfileWithSettings(int orgItemId, IntuneSettingsPlatformType platform, IntuneDeviceOwnershipType ownership, IntuneSettingValueChange[] settings) => _windowsAgentController.CreateIntuneAgentlessDeviceProfileWithSettings(orgItemId, platform, ownership, settings);

    public Task<ProfileSettingsEditResult> UpdateIntuneComplianceProfileSettingValues(int templateId, IntuneSettingValueChange[] changes, string name = null) => _windowsAgentController.UpdateIntuneComplianceProfileSettingValues(templateId, changes, name);

    public Task<int> CreateIntuneComplianceProfileWithSettings(string name, IntuneComplianceProfilePlatform platform, IntuneSettingValueChange[] settings) => _windowsAgentController.CreateIntuneComplianceProfileWithSettings(name, platform, settings);

    public Task<ProfileSettingsEditResult> UpdateIntuneComplianceAgentlessProfileSettingValues(int profileId, IntuneSettingValueChange[] changes) => _windowsAgentController.UpdateIntuneComplianceAgentlessProfileSettingValues(profileId, changes);

    public Task<int> CreateIntuneComplianceAgentlessProfileWithSettings(int orgItemId, IntuneComplianceProfilePlatform platform, IntuneDeviceOwnershipType ownership, IntuneSettingValueChange[] settings) => _windowsAgentController.CreateIntuneComplianceAgentlessProfileWithSettings(orgItemId, platform, ownership, settings);
}
