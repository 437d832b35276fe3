/*
 * Client-side proxy that turns each operation of the dashboard controller interface into an HTTP
 * POST to the matching route under Dashboards/VeeamBackupsDashboard. Callers in the portal client
 * can therefore program against the interface without handling requests themselves. Every
 * operation comes as a pair of overloads: a short form, and one that also forwards an optional
 * cancellation token and timeout to the base Post helpers. Arguments are packed into an anonymous
 * object, or for two operations sent as a bare value, and the reply is returned as the type
 * argument given to Post or PostNullable. The class keeps no state of its own.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Dashboards;

/// <summary>
/// Implementing the controller interface directly means a compile error appears here whenever the
/// interface gains or changes a member. Each route's last segment equals the method name, so a
/// renamed interface method needs its route string updated by hand.
/// </summary>
public class VeeamBackupsDashboardProxy : ProxyBase<IVeeamBackupsDashboardController>, IVeeamBackupsDashboardController
{
    /// <summary>
    /// Both dependencies go straight to ProxyBase, which owns the HTTP plumbing; nothing is stored
    /// in this class.
    /// </summary>
    public VeeamBackupsDashboardProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The anonymous object's member names are inferred from the parameter names, so renaming a
    /// parameter renames the member that is sent. userId may be null and is sent as such; the date
    /// range is passed through without validation.
    /// </summary>
    public async Task<BackupReportEventUi[]> GetBackupReportEvents(BackupReportViewTypeUi reportType, int? userId, System.DateTime startDate, System.DateTime endDate)
    {
        return await Post<BackupReportEventUi[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportEvents", new { reportType, userId, startDate, endDate });
    }

    /// <summary>
    /// Identical body and route to the short overload; the only difference is that the nullable
    /// cancellation token and timeout are handed to Post, leaving null handling to the base.
    /// </summary>
    public async Task<BackupReportEventUi[]> GetBackupReportEvents(BackupReportViewTypeUi reportType, int? userId, System.DateTime startDate, System.DateTime endDate, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<BackupReportEventUi[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportEvents", new { reportType, userId, startDate, endDate }, cancellationToken, timeout);
    }

    /// <summary>
    /// metric is a non-nullable enum, so a value is always sent, while userId may be null. The two
    /// members are sent together in one object.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetricDetails[]> GetMetricDetails(int? userId, VeeamBackupMetricType metric)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetricDetails[]>("Dashboards/VeeamBackupsDashboard/GetMetricDetails", new { userId, metric });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetricDetails[]> GetMetricDetails(int? userId, VeeamBackupMetricType metric, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetricDetails[]>("Dashboards/VeeamBackupsDashboard/GetMetricDetails", new { userId, metric }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike most calls, the body here is the bare nullable userId rather than an object with a
    /// userId member. Wrapping it in new { userId } would change the request shape the route
    /// receives.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetric> GetMetrics(int? userId)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetric>("Dashboards/VeeamBackupsDashboard/GetMetrics", userId);
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetric> GetMetrics(int? userId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetric>("Dashboards/VeeamBackupsDashboard/GetMetrics", userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Also posts the bare userId as the body, but here it is a non-nullable int, so a user must
    /// always be given.
    /// </summary>
    public async Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId)
    {
        return await Post<BackupReportNotificationSettingsUi>("Dashboards/VeeamBackupsDashboard/GetNotificationSettings", userId);
    }

    public async Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<BackupReportNotificationSettingsUi>("Dashboards/VeeamBackupsDashboard/GetNotificationSettings", userId, cancellationToken, timeout);
    }

    /// <summary>
    /// No arguments exist, so an empty anonymous object is posted to keep the request in the same
    /// POST form as the other calls.
    /// </summary>
    public async Task<IntKeyValueUi[]> GetUsers()
    {
        return await Post<IntKeyValueUi[]>("Dashboards/VeeamBackupsDashboard/GetUsers", new { });
    }

    public async Task<IntKeyValueUi[]> GetUsers(System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<IntKeyValueUi[]>("Dashboards/VeeamBackupsDashboard/GetUsers", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// The non-generic Post is used because nothing is read back. The user id and the settings
    /// object travel together in one body under the members userId and settings.
    /// </summary>
    public async Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings)
    {
        await Post("Dashboards/VeeamBackupsDashboard/SetNotificationSettings", new { userId, settings });
    }

    public async Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        await Post("Dashboards/VeeamBackupsDashboard/SetNotificationSettings", new { userId, settings }, cancellationToken, timeout);
    }

    /// <summary>
    /// PostNullable is used with a nullable DateTime, so a reply with no date can surface as null
    /// to the caller instead of a default DateTime. The body is an empty object, as in GetUsers.
    /// </summary>
    public async Task<System.DateTime?> GetLatestBackupReportDate()
    {
        return await PostNullable<System.DateTime?>("Dashboards/VeeamBackupsDashboard/GetLatestBackupReportDate", new { });
    }

    public async Task<System.DateTime?> GetLatestBackupReportDate(System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await PostNullable<System.DateTime?>("Dashboards/VeeamBackupsDashboard/GetLatestBackupReportDate", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// result and category are nullable filters and are sent as null when absent, while metric and
    /// date are always present. All five values share one body whose member names follow the
    /// parameter names.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectRow[]> GetBackupReportObjects(int? userId, System.DateTime date, BackupReportEventResultTypeUi? result, BackupReportObjectCategoryUi? category, VeeamBackupMetricType metric)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportObjects", new { userId, date, result, category, metric });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectRow[]> GetBackupReportObjects(int? userId, System.DateTime date, BackupReportEventResultTypeUi? result, BackupReportObjectCategoryUi? category, VeeamBackupMetricType metric, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportObjects", new { userId, date, result, category, metric }, cancellationToken, timeout);
    }

    /// <summary>
    /// The session is looked up by device id together with a Guid. The call goes through
    /// PostNullable, and the declared result is nullable.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobSessionUi?> GetBackupJobSession(int deviceId, System.Guid id)
    {
        return await PostNullable<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobSessionUi?>("Dashboards/VeeamBackupsDashboard/GetBackupJobSession", new { deviceId, id });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobSessionUi?> GetBackupJobSession(int deviceId, System.Guid id, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await PostNullable<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobSessionUi?>("Dashboards/VeeamBackupsDashboard/GetBackupJobSession", new { deviceId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same device-plus-Guid lookup as GetBackupJobSession, and likewise uses PostNullable for a
    /// nullable storage result.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupStorageUi?> GetBackupStorage(int deviceId, System.Guid id)
    {
        return await PostNullable<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupStorageUi?>("Dashboards/VeeamBackupsDashboard/GetBackupStorage", new { deviceId, id });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupStorageUi?> GetBackupStorage(int deviceId, System.Guid id, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await PostNullable<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupStorageUi?>("Dashboards/VeeamBackupsDashboard/GetBackupStorage", new { deviceId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// The return type is nullable like the two lookups above, but this call goes through Post
    /// rather than PostNullable. Switching helpers would change which base code path reads the
    /// reply.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobUi?> GetBackupJob(int deviceId, System.Guid id)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobUi?>("Dashboards/VeeamBackupsDashboard/GetBackupJob", new { deviceId, id });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobUi?> GetBackupJob(int deviceId, System.Guid id, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobUi?>("Dashboards/VeeamBackupsDashboard/GetBackupJob", new { deviceId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// The storage Guid and a date select the points; the member is sent as storageId, not id as in
    /// the single-item lookups.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]> GetBackupRestorePoints(int deviceId, System.Guid storageId, System.DateTime date)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]>("Dashboards/VeeamBackupsDashboard/GetBackupRestorePoints", new { deviceId, storageId, date });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]> GetBackupRestorePoints(int deviceId, System.Guid storageId, System.DateTime date, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]>("Dashboards/VeeamBackupsDashboard/GetBackupRestorePoints", new { deviceId, storageId, date }, cancellationToken, timeout);
    }

    /// <summary>
    /// Here objectId is an int, unlike the history calls where it is a Guid. result is an optional
    /// filter sent as null when absent.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectCopyRow[]> GetBackupReportObjectCopies(int deviceId, int objectId, BackupReportEventResultTypeUi? result)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectCopyRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportObjectCopies", new { deviceId, objectId, result });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectCopyRow[]> GetBackupReportObjectCopies(int deviceId, int objectId, BackupReportEventResultTypeUi? result, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectCopyRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportObjectCopies", new { deviceId, objectId, result }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the same restore point type as GetBackupRestorePoints, but the points are keyed by a
    /// copy's int id instead of a storage Guid and date.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]> GetBackupReportCopyRestorePoints(int deviceId, int copyId)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportCopyRestorePoints", new { deviceId, copyId });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]> GetBackupReportCopyRestorePoints(int deviceId, int copyId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportCopyRestorePoints", new { deviceId, copyId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The object is identified by a Guid plus device id, and date is sent alongside them. Compare
    /// GetBackupReportBriefHistory, which takes the same three values but posts to a different
    /// route and returns a different row type.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectHistoryRow[]> GetBackupReportObjectHistory(int deviceId, System.Guid objectId, System.DateTime date)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectHistoryRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportObjectHistory", new { deviceId, objectId, date });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectHistoryRow[]> GetBackupReportObjectHistory(int deviceId, System.Guid objectId, System.DateTime date, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectHistoryRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportObjectHistory", new { deviceId, objectId, date }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same argument shape as GetBackupReportObjectHistory. The two routes must stay distinct
    /// because each returns its own row type.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectBriefHistoryRow[]> GetBackupReportBriefHistory(int deviceId, System.Guid objectId, System.DateTime date)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectBriefHistoryRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportBriefHistory", new { deviceId, objectId, date });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectBriefHistoryRow[]> GetBackupReportBriefHistory(int deviceId, System.Guid objectId, System.DateTime date, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectBriefHistoryRow[]>("Dashboards/VeeamBackupsDashboard/GetBackupReportBriefHistory", new { deviceId, objectId, date }, cancellationToken, timeout);
    }

    /// <summary>
    /// Fire-and-wait write: no value is read back, so the non-generic Post is used. The item is
    /// sent as a nested member beside the device and object ids.
    /// </summary>
    public async Task SetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi item)
    {
        await Post("Dashboards/VeeamBackupsDashboard/SetLastBackupReportObjectHistoryItem", new { deviceId, objectId, item });
    }

    /// <summary>
    /// Same write as the short overload, with the optional cancellation token and timeout forwarded
    /// so a slow save can be abandoned by the caller.
    /// </summary>
    public async Task SetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi item, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        await Post("Dashboards/VeeamBackupsDashboard/SetLastBackupReportObjectHistoryItem", new { deviceId, objectId, item }, cancellationToken, timeout);
    }

    /// <summary>
    /// Reads back the kind of item SetLastBackupReportObjectHistoryItem writes, but this lookup
    /// also sends a date, which the setter does not. The nullable result goes through Post, not
    /// PostNullable.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi?> GetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, System.DateTime date)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi?>("Dashboards/VeeamBackupsDashboard/GetLastBackupReportObjectHistoryItem", new { deviceId, objectId, date });
    }

    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi?> GetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, System.DateTime date, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi?>("Dashboards/VeeamBackupsDashboard/GetLastBackupReportObjectHistoryItem", new { deviceId, objectId, date }, cancellationToken, timeout);
    }

    /// <summary>
    /// userId may be null and is sent as null; the date selects which policy is returned. Like
    /// GetBackupJob, a nullable result is requested through Post rather than PostNullable.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportPolicyUi?> GetBackupReportPolicyByDate(int? userId, System.DateTime date)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportPolicyUi?>("Dashboards/VeeamBackupsDashboard/GetBackupReportPolicyByDate", new { userId, date });
    }

    /// <summary>
    /// Last overload pair; the route and body match the short form, with the token and timeout
    /// passed to the base Post.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportPolicyUi?> GetBackupReportPolicyByDate(int? userId, System.DateTime date, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportPolicyUi?>("Dashboards/VeeamBackupsDashboard/GetBackupReportPolicyByDate", new { userId, date }, cancellationToken, timeout);
    }
}
