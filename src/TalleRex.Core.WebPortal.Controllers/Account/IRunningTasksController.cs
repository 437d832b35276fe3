namespace TalleRex.Core.WebPortal.Controllers.Account
{

    using TalleRex.Core.WebPortal.Dto.Shared.Tasks;

    /// <summary>
    /// Actions of the WebPortal server's RunningTasksController, called by the client through its proxy.
    /// </summary>
    public interface IRunningTasksController
    {
        Task<BackgroundTaskUi[]> GetTasks(int userId);

        Task<BackgroundTaskUi[]> GetActiveScheduledTasks();

        Task PauseScheduledTasksTasks();

        Task<BackgroundTaskAndLogRecordsUi> GetTaskLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize);

        Task<BackgroundTaskAndLogRecordsUi> GetTaskOldLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize);

        Task StopTask(string taskId);

        Task PauseTask(string taskId);

        Task StopTasks(string[] taskIds);

        Task RestartTasks(string[] taskIds);

        Task ResumeTask(string taskId);
    }
}
