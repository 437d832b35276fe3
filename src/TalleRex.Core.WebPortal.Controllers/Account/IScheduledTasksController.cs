namespace TalleRex.Core.WebPortal.Controllers.Account
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

    /// <summary>
    /// Actions of the WebPortal server's ScheduledTasksController, called by the client through its proxy.
    /// </summary>
    public interface IScheduledTasksController
    {
        Task<TablePagedDataUi<ScheduledTaskRow>> GetScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState);

        Task<ScheduledTaskRow[]> GetAllScheduledTasks(int packageId, bool recursively);

        Task<byte[]> ExportScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState);

        Task<ScheduleActionResultUi> StartSchedule(int scheduleId);

        Task<ScheduleActionResultUi> StopSchedule(int scheduleId);

        Task<bool> IsScheduleTaskExists(string taskId);

        Task<ScheduleInfoUi> GetScheduledTask(int scheduleId);

        Task<ScheduleTaskInfoUi[]> GetScheduleTasks(int userId);

        Task<string> GetScheduleTaskBaseName(string taskId);

        Task<ScheduleTaskParameterInfoUi[]> GetScheduleParameters(string taskId, int scheduleId);

        Task AddSchedule(ScheduleInfoUi scheduleUi);

        Task UpdateSchedule(ScheduleInfoUi scheduleUi);

        Task DeleteSchedule(int scheduleId);

        Task DisableOrEnableSchedule(int scheduleId, bool enable);

        Task<ScheduleStatusUi> GetScheduleStatus(int scheduleId);

        Task<Dictionary<int, ScheduleStatusUi>> GetScheduleStatuses(int[] scheduleIds);

        Task<ScheduledTasksCountResultUi> GetScheduledTasksCount(int userId, int packageId);

        Task<int[]> GetNotificationGroups(int scheduleId);

        Task SetScheduleNotificationGroups(int scheduleId, int[] notificationGroupIds);

        Task<bool> CheckScheduleExists(int scheduleId);
    }
}
