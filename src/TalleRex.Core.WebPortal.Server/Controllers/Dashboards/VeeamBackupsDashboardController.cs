/*
 * Serves the Veeam backups dashboard through authorized POST endpoints that pass each request to
 * the WindowsAgent proxy and reshape the reply for the UI. Calls with typed results are converted
 * through WebMapper and extension mappers. The metric, report object, copy and history endpoints
 * read DataTable rows column by column into row DTOs. The report object and metric detail
 * endpoints also add device settings and connect status from the injected DevicesService, plus a
 * ScreenConnect id parsed from each row's device JSON.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.ClientBuiltin;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Dashboards;

/// <summary>
/// With the [controller] and [action] tokens, each action is reached at a path such as
/// api/Dashboards/VeeamBackupsDashboard/GetMetrics. Authorize applies to every action, and every
/// action takes POST.
/// </summary>
[ApiController]
[Route("api/Dashboards/[controller]/[action]")]
[Authorize]
public class VeeamBackupsDashboardController : ControllerBaseExt, IVeeamBackupsDashboardController
{
    /// <summary>
    /// Used only by GetBackupReportObjects and GetMetricDetails, to resolve each row's device
    /// settings and connect status.
    /// </summary>
    private readonly DevicesService _devicesService;


    /// <summary>
    /// The proxies and authorized user go to ControllerBaseExt, which supplies the Proxies member
    /// that every action calls. The devices service is kept for the per-row lookups.
    /// </summary>
    public VeeamBackupsDashboardController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, DevicesService devicesService) :
        base(proxies, authorizedUser)
    {
        _devicesService = devicesService;
    }


    /// <summary>
    /// The UI report type is converted to the backend enum before the call, and userId is forwarded
    /// unchanged, including null. Each returned event is mapped with
    /// WebMapper.ToBackupReportEventUi.
    /// </summary>
    [HttpPost]
    public async Task<BackupReportEventUi[]> GetBackupReportEvents(BackupReportViewTypeUi reportType, int? userId, DateTime startDate, DateTime endDate) =>
            (await Proxies.WindowsAgent.GetBackupReportEventsAsync(reportType.ToBackupReportViewType(), userId, startDate, endDate)).ToArray(WebMapper.ToBackupReportEventUi);

    [HttpPost]
    public async Task<IntKeyValueUi[]> GetUsers()
    {
        UserInfo[] users = await Proxies.WindowsAgent.GetDeviceBackupUsersAsync();
        // Users are returned as id/name pairs for the dashboard's user selector; the order is the
        // one the backend returns.
        return users.Select(x => new IntKeyValueUi { Key = x.UserId, Value = x.UserName }).ToArray();
    }

    [HttpPost]
    public async Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId)
    {
        // Settings are read for one user and converted for the UI. SetNotificationSettings below
        // writes them back for the same userId.
        BackupReportNotificationSettings s = await Proxies.WindowsAgent.GetNotificationSettingsAsync(userId);
        return WebMapper.ToBackupReportNotificationSettingsUi(s);
    }

    /// <summary>
    /// The UI settings are converted back to the backend type with
    /// ToBackupReportNotificationSettings before they are saved.
    /// </summary>
    [HttpPost]
    public async Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings) => 
        await Proxies.WindowsAgent.SetNotificationSettingsAsync(userId, settings.ToBackupReportNotificationSettings());

    /// <summary>
    /// userId is forwarded unchanged, so a null id reaches the backend query as null.
    /// </summary>
    [HttpPost]
    public async Task<VeeamBackupMetric> GetMetrics(int? userId)
    {
        DataTable dt = await Proxies.WindowsAgent.GetDeviceBackupMetricsAsync(userId);

        // With no metrics row, an empty VeeamBackupMetric is returned instead of indexing Rows[0],
        // which would throw.
        if (dt.Rows.Count == 0)
            return new VeeamBackupMetric();

        // Only the first row is read; any further rows the query returns are ignored.
        DataRow r = dt.Rows[0];

        // Each count is read with GetNullableValue, so a DBNull column stays null in the metric
        // instead of failing the cast.
        return new VeeamBackupMetric
        {
            DbConnectionErrorCount = r.GetNullableValue<int>("DbConnectionErrorCount"),
            LicenseErrorCount = r.GetNullableValue<int>("LicenseErrorCount"),
            LowSpaceCount = r.GetNullableValue<int>("LowSpaceCount"),
            NotSeenHours = r.GetNullableValue<int>("NotSeenHours"),
            NotSeenVmCount = r.GetNullableValue<int>("NotSeenVmCount"),
            OfflineCount = r.GetNullableValue<int>("OfflineCount")
        };
    }

    /// <summary>
    /// The UI metric type is converted with WebMapper.ToBackupReportMetric. The result holds one
    /// row object per DataTable row, in table order, so an empty table gives an empty array.
    /// </summary>
    [HttpPost]
    public async Task<VeeamReportObjectRow[]> GetBackupReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi? result, BackupReportObjectCategoryUi? category, VeeamBackupMetricType metric)
    {
        // Nullable result and category filters are passed as null rather than as 0, so an omitted
        // filter is not mistaken for the enum's first value.
        DataTable dt = await Proxies.WindowsAgent.GetBackupReportObjectsByDateAsync(userId, date, result.HasValue ? (int)result : null, category.HasValue ? (int)category : null, WebMapper.ToBackupReportMetric(metric));

        List<VeeamReportObjectRow> l = [];

        foreach (DataRow r in dt.Rows)
        {
            // The ItemId, DeviceSettingId and DeviceType values are read once and passed to both
            // DevicesService calls, so the settings and the connect status are looked up for the
            // same device.
            int objectOrgItemId = (int)r["ItemId"];
            // DeviceSettingId may be DBNull, so it is read as a nullable int and passed on as null
            // to both DevicesService calls.
            int? objectDeviceSettingId = r.GetNullableValue<int>("DeviceSettingId");
            // DeviceType is stored as an int column; casting to int first unboxes it, and only
            // then is it converted to the enum.
            DeviceType objectDeviceType = (DeviceType)(int)r["DeviceType"];
            // LastHeartbeat is cast directly, so the row must hold a non-null date here, unlike
            // the columns read with GetNullableValue.
            DateTime lastHeartbeat = (DateTime)r["LastHeartbeat"];

            // Each row's DeviceInfo column holds the agent info as JSON; when the deserialized
            // value is null, ScreenConnectId below falls back to null through the ?. chain.
            AgentInfo info = JsonConvert.DeserializeObject<AgentInfo>(r["DeviceInfo"].ToString() ?? "{}");

            // Device settings and connect status are fetched one row at a time and awaited in
            // turn, so response time grows with the number of rows the report returns.
            OrganizationDeviceSettingsUi deviceSettings = await _devicesService.GetDeviceSettings(objectOrgItemId, objectDeviceSettingId, objectDeviceType);

            // Id, ObjectId, DeviceGuid and DeviceId are unboxed directly, so each row must hold
            // non-null values there or the cast throws. String columns go through ToString, so a
            // DBNull value becomes an empty string. The copy counts stay as the backend's text.
            // The connect status is awaited while the initializer runs, after the settings lookup
            // above has finished.
            VeeamReportObjectRow objectRow = new()
            {
                Id = (int)r["Id"],
                ObjectId = (Guid)r["ObjectId"],
                OrgItemId = (int)r["ItemId"],
                UserName = r["UserName"].ToString(),
                DeviceGuid = (Guid)r["DeviceGuid"],
                DeviceId = (int)r["DeviceId"],
                DeviceConnectStatus = await _devicesService.GetDeviceConnectStatus(objectOrgItemId, objectDeviceSettingId, objectDeviceType, lastHeartbeat),
                ScreenConnectIntegrationEnabled = deviceSettings.ScreenConnectIntegrationEnabled,
                ScreenConnectId = info?.SystemInfo?.ScreenConnectID,
                DeviceName = r["DeviceName"].ToString(),
                LastHeartbeat = lastHeartbeat,
                Name = r["ObjectName"].ToString(),
                LastSeenDate = r.GetNullableValue<DateTime>("LastSeenDate"),
                SuccessCopiesCountStr = r["SuccessCopiesCountStr"].ToString(),
                WarningCopiesCount = r["WarningCopiesCount"].ToString(),
                ErrorCopiesCount = r["ErrorCopiesCount"].ToString(),
                LastBackupDate = r.GetNullableValue<DateTime>("LastBackupDate"),
                NumberOfDaysSinceLastSeen = r["NumberOfDaysSinceLastSeen"].ToString(),
                NumberOfDaysSinceLastBackup = r["NumberOfDaysSinceLastBackup"].ToString(),
                ResultStr = r["ResultStr"].ToString(),
                ResultReason = r["ResultReason"].ToString(),
                Notes = r["Notes"].ToString(),
                StatusStr = r["StatusStr"].ToString()
            };

            // Rows are added in DataTable order, so the array keeps the backend's sort.
            l.Add(objectRow);
        }

        return l.ToArray();
    }

    [HttpPost]
    public async Task<VeeamBackupMetricDetails[]> GetMetricDetails(int? userId, VeeamBackupMetricType metric)
    {
        // Same flow as GetBackupReportObjects, but the rows are chosen by the metric type alone,
        // converted with WebMapper.ToBackupReportMetric.
        DataTable dt = await Proxies.WindowsAgent.GetDeviceBackupMetricDetailsAsync(userId, WebMapper.ToBackupReportMetric(metric));

        List<VeeamBackupMetricDetails> l = [];

        foreach (DataRow r in dt.Rows)
        {
            // ItemId, DeviceType and LastHeartbeat are unboxed directly and must be non-null.
            // DeviceSettingId may be null.
            int objectOrgItemId = (int)r["ItemId"];
            int? objectDeviceSettingId = r.GetNullableValue<int>("DeviceSettingId");
            DeviceType objectDeviceType = (DeviceType)(int)r["DeviceType"];
            DateTime lastHeartbeat = (DateTime)r["LastHeartbeat"];

            // Same JSON handling as in GetBackupReportObjects: a null result leaves
            // ScreenConnectId null.
            AgentInfo info = JsonConvert.DeserializeObject<AgentInfo>(r["DeviceInfo"].ToString() ?? "{}");

            // As in GetBackupReportObjects, the settings and the connect status are fetched per
            // row and awaited in sequence.
            OrganizationDeviceSettingsUi deviceSettings = await _devicesService.GetDeviceSettings(objectOrgItemId, objectDeviceSettingId, objectDeviceType);

            // CompanyName and LowSpaceReasons become empty strings when DBNull, PackageId must be
            // non-null, and the license expiration date stays null when missing. OrgItemId reuses
            // the value read above.
            VeeamBackupMetricDetails row = new()
            {
                CompanyName = r["CompanyName"].ToString(),
                DeviceGuid = (Guid)r["DeviceGuid"],
                DeviceId = (int)r["DeviceId"],
                DeviceConnectStatus = await _devicesService.GetDeviceConnectStatus(objectOrgItemId, objectDeviceSettingId, objectDeviceType, lastHeartbeat),
                ScreenConnectIntegrationEnabled = deviceSettings.ScreenConnectIntegrationEnabled,
                ScreenConnectId = info?.SystemInfo?.ScreenConnectID,
                DeviceName = r["DeviceName"].ToString(),
                LastHeartbeat = lastHeartbeat,
                LowSpaceReasons = r["LowSpaceReasons"].ToString(),
                OrgItemId = objectOrgItemId,
                PackageId = (int)r["PackageId"],
                VeeamLastConnectMessage = r["VeeamLastConnectMessage"].ToString(),
                VeeamLicenseExpirationDate = r.GetNullableValue<DateTime>("VeeamLicenseExpirationDate"),
            };

            l.Add(row);
        }

        return l.ToArray();
    }

    /// <summary>
    /// The nullable date is passed through as is, so when the backend has no report date the client
    /// receives null.
    /// </summary>
    [HttpPost]
    public async Task<DateTime?> GetLatestBackupReportDate() => 
        await Proxies.WindowsAgent.GetLatestDeviceBackupReportDateAsync();

    /// <summary>
    /// The session is looked up by device id and session Guid, and the proxy result is handed
    /// straight to ToBackupJobSessionUi.
    /// </summary>
    [HttpPost]
    public async Task<BackupJobSessionUi?> GetBackupJobSession(int deviceId, Guid id) => 
        (await Proxies.WindowsAgent.GetBackupJobSessionAsync(deviceId, id)).ToBackupJobSessionUi();

    /// <summary>
    /// The null-conditional call returns null without running the mapper when the backend finds no
    /// storage.
    /// </summary>
    [HttpPost]
    public async Task<BackupStorageUi?> GetBackupStorage(int deviceId, Guid id) => 
        (await Proxies.WindowsAgent.GetBackupStorageAsync(deviceId, id))?.ToBackupStorageUi();

    /// <summary>
    /// The job is looked up by device id and job Guid and converted with ToBackupJobUi.
    /// </summary>
    [HttpPost]
    public async Task<BackupJobUi?> GetBackupJob(int deviceId, Guid id) => 
        (await Proxies.WindowsAgent.GetBackupJobAsync(deviceId, id)).ToBackupJobUi();

    /// <summary>
    /// Restore points are filtered by storage Guid and date, and each one is mapped with
    /// WebMapper.ToBackupRestorePointUi.
    /// </summary>
    [HttpPost]
    public async Task<BackupRestorePointUi[]> GetBackupRestorePoints(int deviceId, Guid storageId, DateTime date) => 
        (await Proxies.WindowsAgent.GetBackupRestorePointsAsync(deviceId, storageId, date)).ToArray(WebMapper.ToBackupRestorePointUi);

    /// <summary>
    /// Uses the same restore point mapper as GetBackupRestorePoints, but selects by the integer
    /// copy id of a report copy instead of by storage and date.
    /// </summary>
    [HttpPost]
    public async Task<BackupRestorePointUi[]> GetBackupReportCopyRestorePoints(int deviceId, int copyId) => 
        (await Proxies.WindowsAgent.GetBackupReportCopyRestorePointsAsync(deviceId, copyId)).ToArray(WebMapper.ToBackupRestorePointUi);

    /// <summary>
    /// objectId is an int here, while the history endpoints below identify the object by a Guid.
    /// </summary>
    [HttpPost]
    public async Task<VeeamReportObjectCopyRow[]> GetBackupReportObjectCopies(int deviceId, int objectId, BackupReportEventResultTypeUi? result)
    {
        // As in GetBackupReportObjects, an omitted result filter is passed as null rather than
        // cast to an int.
        DataTable dt = await Proxies.WindowsAgent.GetBackupReportObjectCopiesAsync(deviceId, objectId, result.HasValue ? (int)result : null);

        List<VeeamReportObjectCopyRow> l = [];
        foreach (DataRow r in dt.Rows)
        {
            // ResultStr is localized from a key built from the raw Result column text; a Result of
            // 2 gives the key BackupReport.Result.2. ValidRestorePointsCountStr fills the policy
            // format with the valid count and then the minimum count, and ?? "" supplies an empty
            // argument if ToString yields null. Id, DeviceId and the bool flags are unboxed
            // directly and must be non-null in every row.
            l.Add(new VeeamReportObjectCopyRow
            {
                ResultStr = LocalizationHelper.Localize(this, "BackupReport.Result." + r["Result"]),
                ValidRestorePointsCountStr = LocalizationHelper.LocalizeFormat(this, "BackupReport.PolicyValueFormat", r["ValidRestorePointsCount"].ToString() ?? "", r["MinRestorePointsCount"].ToString() ?? ""),
                DeviceId = (int)r["DeviceId"],
                Id = (int)r["Id"],
                JobName = r["JobName"].ToString(),
                JobIsRunning = (bool)r["JobIsRunning"],
                JobEnabled = (bool)r["JobEnabled"],
                LastBackupDate = r.GetNullableValue<DateTime>("LastBackupDate"),
                FullBackupIsOk = (bool)r["FullBackupIsOk"],
                LastBackupIsOk = (bool)r["LastBackupIsOk"],
                LastBackupDateIsOk = (bool)r["LastBackupDateIsOk"],
                RestorePointsCountIsOk = (bool)r["RestorePointsCountIsOk"],
                LastJobSessionReason = r["LastJobSessionReason"].ToString()
            });
        }

        return l.ToArray();
    }

    [HttpPost]
    public async Task<VeeamReportObjectHistoryRow[]> GetBackupReportObjectHistory(int deviceId, Guid objectId, DateTime date)
    {
        // History is fetched for one object on one device up to the given date. Date is unboxed
        // directly and must be non-null, while LastBackupDate may be null.
        DataTable dt = await Proxies.WindowsAgent.GetObjectHistoryAsync(deviceId, objectId, date);

        List<VeeamReportObjectHistoryRow> l = [];
        foreach (DataRow r in dt.Rows)
        {
            l.Add(new VeeamReportObjectHistoryRow
            {
                Date = (DateTime)r["Date"],
                SuccessCopiesCountStr = r["SuccessCopiesCountStr"].ToString(),
                WarningCopiesCount = r["WarningCopiesCount"].ToString(),
                ErrorCopiesCount = r["ErrorCopiesCount"].ToString(),
                LastBackupDate = r.GetNullableValue<DateTime>("LastBackupDate"),
                NumberOfDaysSinceLastSeen = r["NumberOfDaysSinceLastSeen"].ToString(),
                NumberOfDaysSinceLastBackup = r["NumberOfDaysSinceLastBackup"].ToString(),
                ResultStr = r["ResultStr"].ToString(),
                ResultReason = r["ResultReason"].ToString(),
                Notes = r["Notes"].ToString(),
                StatusStr = r["StatusStr"].ToString()
            });
        }

        return l.ToArray();
    }

    [HttpPost]
    public async Task<VeeamReportObjectBriefHistoryRow[]> GetBackupReportBriefHistory(int deviceId, Guid objectId, DateTime date)
    {
        // Brief history rows need a non-null CreationTime and IsArchived, and their text columns
        // become empty strings when DBNull.
        DataTable dt = await Proxies.WindowsAgent.GetObjectBriefHistoryAsync(deviceId, objectId, date);

        List<VeeamReportObjectBriefHistoryRow> l = [];
        foreach (DataRow r in dt.Rows)
        {
            l.Add(new VeeamReportObjectBriefHistoryRow
            {
                CreationTime = (DateTime)r["CreationTime"],
                ReasonStr = r["ReasonStr"].ToString(),
                Notes = r["Notes"].ToString(),
                StatusStr = r["StatusStr"].ToString(),
                IsArchived = (bool)r["IsArchived"]
            });
        }

        return l.ToArray();
    }

    /// <summary>
    /// The UI item is converted with ToBackupReportObjectHistoryItem before it is saved.
    /// GetLastBackupReportObjectHistoryItem below reads it back.
    /// </summary>
    [HttpPost]
    public async Task SetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, BackupReportObjectHistoryItemUi item) => 
        await Proxies.WindowsAgent.SetLastBackupReportObjectHistoryItemAsync(deviceId, objectId, item.ToBackupReportObjectHistoryItem());

    /// <summary>
    /// When the backend has no item for that date, a default BackupReportObjectHistoryItem is
    /// mapped instead, so the mapper never receives null.
    /// </summary>
    [HttpPost]
    public async Task<BackupReportObjectHistoryItemUi> GetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, DateTime date) => 
        (await Proxies.WindowsAgent.GetLastBackupReportObjectHistoryItemAsync(deviceId, objectId, date) ?? new BackupReportObjectHistoryItem()).ToBackupReportObjectHistoryItemUi();

    /// <summary>
    /// The policy in force for the user on the given date is fetched, with userId forwarded
    /// unchanged, and converted with ToBackupReportPolicyUi.
    /// </summary>
    [HttpPost]
    public async Task<BackupReportPolicyUi?> GetBackupReportPolicyByDate(int? userId, DateTime date) => 
        (await Proxies.WindowsAgent.GetBackupReportPolicyByDateAsync(userId, date)).ToBackupReportPolicyUi();
}
