using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;

namespace TalleRex.EnterpriseServer.Code.Scheduling
{
    /// <summary>
    /// Manages the scheduled tasks (schedules) of the packages: their definitions and parameters,
    /// starting, stopping and enabling them, their status and notification groups, and exports.
    /// </summary>
    public interface ISchedulerController
    {
        DateTime GetSchedulerTime();
        List<ScheduleTaskInfo> GetScheduleTasks(int userId);
        ScheduleInfo GetScheduleByTask(string taskId);
        global::System.Data.DataSet GetSchedules(int packageId);
        global::System.Data.DataSet GetSchedulesPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int enabledFilter, int lastResultFilter = -1);
        ScheduleInfo GetSchedule(int scheduleId);
        List<ScheduleTaskParameterInfo> GetScheduleParameters(string taskId, int scheduleId);
        List<ScheduleTaskViewConfiguration> GetScheduleTaskViewConfigurations(string taskId);
        ScheduleTaskViewConfiguration GetScheduleTaskViewConfiguration(string taskId, string environment);
        int StartSchedule(int scheduleId);
        int StopSchedule(int scheduleId);
        int EnableOrDisableSchedule(int scheduleId, bool enable);
        int AddSchedule(ScheduleInfo schedule);
        int AddScheduleWithNoRestrictions(ScheduleInfo schedule);
        int UpdateSchedule(ScheduleInfo schedule);
        int UpdateScheduleWithNoRestrictions(ScheduleInfo schedule);
        int DeleteSchedule(int scheduleId);
        int DeleteScheduleWithNoRestrictions(int scheduleId);
        List<ScheduleInfo> GetSchedulesByTask(int packageId, string taskId);
        bool IsScheduleEnabled(int packageId, string taskId);
        Task<ScheduleStatus> GetScheduleStatus(int scheduleId);
        Dictionary<int, ScheduleStatus> GetSchedulesStatuses(int[] scheduleIds);
        Task<ScheduledTasksCountResult> GetScheduledTasksCount(int userId, int packageId);
        Task<int[]> GetScheduleNotificationGroups(int scheduleId);
        Task SetScheduleNotificationGroups(int scheduleId, int[] notificationGroupIds);
        Task<TalleRex.EnterpriseServer.Base.Common.PagedData<ScheduleInfo>> GetNotificationGroupScheduledTasks(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex);
        byte[] ExportScheduledTasks(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int enabledFilter, int lastResultFilter, string[]? visibleColumns = null);
    }
}
