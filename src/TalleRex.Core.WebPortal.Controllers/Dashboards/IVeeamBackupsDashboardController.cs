namespace TalleRex.Core.WebPortal.Controllers.Dashboards
{
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;

    /// <summary>
    /// Actions of the WebPortal server's VeeamBackupsDashboardController, called by the client through its proxy.
    /// </summary>
    public interface IVeeamBackupsDashboardController
    {
        Task<BackupReportEventUi[]> GetBackupReportEvents(BackupReportViewTypeUi reportType, int? userId, System.DateTime startDate, System.DateTime endDate);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetricDetails[]> GetMetricDetails(int? userId, VeeamBackupMetricType metric);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetric> GetMetrics(int? userId);

        Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId);

        Task<IntKeyValueUi[]> GetUsers();

        Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings);

        Task<System.DateTime?> GetLatestBackupReportDate();

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectRow[]> GetBackupReportObjects(int? userId, System.DateTime date, BackupReportEventResultTypeUi? result, BackupReportObjectCategoryUi? category, VeeamBackupMetricType metric);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobSessionUi?> GetBackupJobSession(int deviceId, System.Guid id);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupStorageUi?> GetBackupStorage(int deviceId, System.Guid id);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupJobUi?> GetBackupJob(int deviceId, System.Guid id);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]> GetBackupRestorePoints(int deviceId, System.Guid storageId, System.DateTime date);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectCopyRow[]> GetBackupReportObjectCopies(int deviceId, int objectId, BackupReportEventResultTypeUi? result);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupRestorePointUi[]> GetBackupReportCopyRestorePoints(int deviceId, int copyId);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectHistoryRow[]> GetBackupReportObjectHistory(int deviceId, System.Guid objectId, System.DateTime date);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamReportObjectBriefHistoryRow[]> GetBackupReportBriefHistory(int deviceId, System.Guid objectId, System.DateTime date);

        Task SetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi item);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportObjectHistoryItemUi?> GetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, System.DateTime date);

        Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.BackupReportPolicyUi?> GetBackupReportPolicyByDate(int? userId, System.DateTime date);
    }
}
