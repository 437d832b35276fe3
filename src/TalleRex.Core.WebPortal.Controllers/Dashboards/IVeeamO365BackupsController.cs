namespace TalleRex.Core.WebPortal.Controllers.Dashboards
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Dashboards;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;

    /// <summary>
    /// Actions of the WebPortal server's VeeamO365BackupsController, called by the client through its proxy.
    /// </summary>
    public interface IVeeamO365BackupsController
    {
        Task<VeeamO365JobSessionUi> GetSession(int sessionId);

        Task<VeeamO365JobUi> GetJob(int jobId);

        Task<VeeamO365ReportObjectRowUi[]> GetReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi? result, BackupReportObjectCategoryUi? category);

        Task<TablePagedDataUi<VeeamO365ReportObjectSessionRowUi>> GetReportObjectSessions(int pageIndex, int pageSize, int reportId);

        Task SetVeeamO365ObjectArchived(int deviceId, string veeamId, bool archived);

        Task<VeeamO365ObjectEditModelUi> GetVeeamO365ObjectEditModel(int deviceId, string veeamId);

        Task SetVeeamO365ObjectEditModel(VeeamO365ObjectEditModelUi model);
    }
}
