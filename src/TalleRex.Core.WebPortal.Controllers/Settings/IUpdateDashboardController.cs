namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's UpdateDashboardController, called by the client through its proxy.
    /// </summary>
    public interface IUpdateDashboardController
    {
        Task<int> CreateOrUpdateSchedule(UpdateDashboardSchedule schedule);

        Task<TaskLogDetailsUi[]> GetLastUpdateLog();

        Task<UpdateDashboardSchedule> GetSchedule();

        Task<ServerMachineUi[]> GetServerMachines();

        Task RemoveSchedule();

        Task StartSchedule(UpdateDashboardSchedule schedule);

        Task<InstallerLogEntryUi> GetInstallationLog(int serverId);

        Task<MaintenanceModeUi> GetMaintenanceMode();

        Task<string> GetEmailsNotification();

        Task ResetCache();

        Task<string> GetLatestVersionNumber();

        Task<DateTime?> GetBuildDate(string latestVersion);

        Task<bool> AnyComponentDifferentVersion();

        Task UpdateEmails(string emails);

        Task<string[]> GetRunningTasks();

        Task ForceClearCurrentTasks();

        Task EnableMaintenanceMode();

        Task DisableMaintenanceMode();

        Task UpgradeServer(int[] serverId, bool autoDisableMode);

        Task UpgradeAzure();

        Task<bool> IsScheduleUpdateExecuting();

        Task<bool> IsUpdateTaskCreated();

        Task<bool> GetNeedUpdateDashboard();

        Task SetNeedUpdateDashboard(bool needUpdate);

        Task ForceStop();

        Task<bool> GetVerboseServerCheck();

        Task SetVerboseServerCheck(bool verbose);

        Task<string> GetAppServicePlanSku();
    }
}
