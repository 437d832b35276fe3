/*
 * Gives the client typed calls to the Veeam O365 backup dashboard endpoints by implementing the
 * server's controller interface and turning each call into a Post from ProxyBase against a fixed
 * "Dashboards/VeeamO365Backups/..." route. Every endpoint has two forms: one passes only the route
 * and payload, and the other also forwards an optional cancellation token and timeout. A single id
 * is sent as the body as it is, several arguments are bundled into an anonymous object, and edit
 * models are passed whole. The class keeps no state of its own and leaves all transport to the
 * base class.
 */
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using System.Threading;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Dashboards;

/// <summary>
/// Because the class implements IVeeamO365BackupsController, any member added to that interface
/// must also be added here, or the class will not compile.
/// </summary>
public class VeeamO365BackupsProxy : ProxyBase<IVeeamO365BackupsController>, IVeeamO365BackupsController
{
    /// <summary>
    /// Both dependencies are handed straight to the base constructor, and this class stores neither
    /// of them.
    /// </summary>
    public VeeamO365BackupsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) {}
    
    /// <summary>
    /// The id is posted as the bare body value with no wrapping object, unlike the calls below that
    /// take several arguments.
    /// </summary>
    public async Task<VeeamO365JobSessionUi> GetSession(int sessionId) =>
        await Post<VeeamO365JobSessionUi>("Dashboards/VeeamO365Backups/GetSession", sessionId);

    /// <summary>
    /// The token and timeout are nullable, so callers can pass null for either and still use this
    /// overload.
    /// </summary>
    public async Task<VeeamO365JobSessionUi> GetSession(int sessionId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<VeeamO365JobSessionUi>("Dashboards/VeeamO365Backups/GetSession", sessionId, cancellationToken, timeout);

    public async Task<VeeamO365JobUi> GetJob(int jobId) =>
        await Post<VeeamO365JobUi>("Dashboards/VeeamO365Backups/GetJob", jobId);

    public async Task<VeeamO365JobUi> GetJob(int jobId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<VeeamO365JobUi>("Dashboards/VeeamO365Backups/GetJob", jobId, cancellationToken, timeout);

    /// <summary>
    /// The anonymous object takes its property names from the parameters (userId, date, result,
    /// category), so renaming a parameter renames the property that is sent. A null userId, result
    /// or category stays null inside it.
    /// </summary>
    public async Task<VeeamO365ReportObjectRowUi[]> GetReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi? result, BackupReportObjectCategoryUi? category) =>
        await Post<VeeamO365ReportObjectRowUi[]>("Dashboards/VeeamO365Backups/GetReportObjects", new {userId, date, result, category});
    public async Task<VeeamO365ReportObjectRowUi[]> GetReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi? result, BackupReportObjectCategoryUi? category, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<VeeamO365ReportObjectRowUi[]>("Dashboards/VeeamO365Backups/GetReportObjects", new {userId, date, result, category}, cancellationToken, timeout);

    /// <summary>
    /// pageIndex, pageSize and reportId are passed through without any range check here.
    /// </summary>
    public async Task<TablePagedDataUi<VeeamO365ReportObjectSessionRowUi>> GetReportObjectSessions(int pageIndex, int pageSize, int reportId) =>
        await Post<TablePagedDataUi<VeeamO365ReportObjectSessionRowUi>>("Dashboards/VeeamO365Backups/GetReportObjectSessions", new {pageIndex, pageSize, reportId});
    public async Task<TablePagedDataUi<VeeamO365ReportObjectSessionRowUi>> GetReportObjectSessions(int pageIndex, int pageSize, int reportId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<TablePagedDataUi<VeeamO365ReportObjectSessionRowUi>>("Dashboards/VeeamO365Backups/GetReportObjectSessions", new {pageIndex, pageSize, reportId}, cancellationToken, timeout);
    
    /// <summary>
    /// This call returns no data, so the non-generic Post is used. veeamId is sent without a null
    /// or empty check.
    /// </summary>
    public async Task SetVeeamO365ObjectArchived(int deviceId, string veeamId, bool archived) =>
        await Post("Dashboards/VeeamO365Backups/SetVeeamO365ObjectArchived", new {deviceId, veeamId, archived});
    public async Task SetVeeamO365ObjectArchived(int deviceId, string veeamId, bool archived, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post("Dashboards/VeeamO365Backups/SetVeeamO365ObjectArchived", new {deviceId, veeamId, archived}, cancellationToken, timeout);
        
    /// <summary>
    /// deviceId and veeamId together are the key here, the same pair used by
    /// SetVeeamO365ObjectArchived.
    /// </summary>
    public async Task<VeeamO365ObjectEditModelUi> GetVeeamO365ObjectEditModel(int deviceId, string veeamId) =>
        await Post<VeeamO365ObjectEditModelUi>("Dashboards/VeeamO365Backups/GetVeeamO365ObjectEditModel", new {deviceId, veeamId});
    public async Task<VeeamO365ObjectEditModelUi> GetVeeamO365ObjectEditModel(int deviceId, string veeamId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<VeeamO365ObjectEditModelUi>("Dashboards/VeeamO365Backups/GetVeeamO365ObjectEditModel", new {deviceId, veeamId}, cancellationToken, timeout);
 
    /// <summary>
    /// The model goes whole rather than split into fields, so this call writes back the same
    /// VeeamO365ObjectEditModelUi type that GetVeeamO365ObjectEditModel reads.
    /// </summary>
    public async Task SetVeeamO365ObjectEditModel(VeeamO365ObjectEditModelUi model) =>
        await Post("Dashboards/VeeamO365Backups/SetVeeamO365ObjectEditModel", model);
    public async Task SetVeeamO365ObjectEditModel(VeeamO365ObjectEditModelUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post("Dashboards/VeeamO365Backups/SetVeeamO365ObjectEditModel", model, cancellationToken, timeout);
}
