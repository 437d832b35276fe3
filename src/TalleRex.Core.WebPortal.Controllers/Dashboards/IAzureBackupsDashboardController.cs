namespace TalleRex.Core.WebPortal.Controllers.Dashboards
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

    /// <summary>
    /// Actions of the WebPortal server's AzureBackupsDashboardController, called by the client through its proxy.
    /// </summary>
    public interface IAzureBackupsDashboardController
    {
        Task<BackupReportEventUi[]> GetBackupReportEvents(int? userId, DateTime startDate, DateTime endDate);

        Task<AzureBackupReportObjectRow[]> GetBackupReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi result);

        Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId);

        Task<AzureProtectedItemUi> GetProtectedItemDetails(int id);

        Task<AzureBackupsProtectedItemsSettingsUi> GetProtectedItemsSettings(int orgItemId, string azureId);

        Task<IntKeyValueUi[]> GetUsers();

        Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings);

        Task UpdateProtectedItemsSettings(AzureBackupsProtectedItemsSettingsUi setting);
    }
}
