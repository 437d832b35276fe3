using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Data;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esScheduler: passes each call on to the scheduler service with the arguments as given.
    /// </summary>
    public class esSchedulerController
    {
        private readonly ISchedulerController _schedulerController;
        private readonly SecurityContext _securityContext;

        public esSchedulerController(ISchedulerController schedulerController, SecurityContext securityContext)
        {
            _schedulerController = schedulerController;
            _securityContext = securityContext;
        }

        public DateTime GetSchedulerTime()
        {
            return _schedulerController.GetSchedulerTime();
        }

        public List<ScheduleTaskInfo> GetScheduleTasks(int userId)
        {
            return _schedulerController.GetScheduleTasks(userId);
        }

        public ScheduleInfo GetScheduleByTask(string taskId)
        {
            return _schedulerController.GetScheduleByTask(taskId);
        }

        public DataSet GetSchedules(int packageId)
        {
            return _schedulerController.GetSchedules(packageId);
        }

        public DataSet GetSchedulesPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int enabledFilter, int lastResultFilter = -1)
        {
            return _schedulerController.GetSchedulesPaged(packageId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows, enabledFilter, lastResultFilter);
        }

        public ScheduleInfo GetSchedule(int scheduleId)
        {
            return _schedulerController.GetSchedule(scheduleId);
        }

        public List<ScheduleTaskParameterInfo> GetScheduleParameters(string taskId, int scheduleId)
        {
            return _schedulerController.GetScheduleParameters(taskId, scheduleId);
        }

        public List<ScheduleTaskViewConfiguration> GetScheduleTaskViewConfigurations(string taskId)
        {
            return _schedulerController.GetScheduleTaskViewConfigurations(taskId);
        }

        public ScheduleTaskViewConfiguration GetScheduleTaskViewConfiguration(string taskId, string environment)
        {
            return _schedulerController.GetScheduleTaskViewConfiguration(taskId, environment);
        }

        public int StartSchedule(int scheduleId)
        {
            return _schedulerController.StartSchedule(scheduleId);
        }

        public int StopSchedule(int scheduleId)
        {
            return _schedulerController.StopSchedule(scheduleId);
        }

        public int EnableOrDisableSchedule(int scheduleId, bool enable)
        {
            return _schedulerController.EnableOrDisableSchedule(scheduleId, enable);
        }

        public int AddSchedule(ScheduleInfo schedule)
        {
            return _schedulerController.AddSchedule(schedule);
        }

        public int AddScheduleWithNoRestrictions(ScheduleInfo schedule)
        {
            return _schedulerController.AddScheduleWithNoRestrictions(schedule);
        }

        public int UpdateSchedule(ScheduleInfo schedule)
        {
            return _schedulerController.UpdateSchedule(schedule);
        }

        public int UpdateScheduleWithNoRestrictions(ScheduleInfo schedule)
        {
            return _schedulerController.UpdateScheduleWithNoRestrictions(schedule);
        }

        public int DeleteSchedule(int scheduleId)
        {
            return _schedulerController.DeleteSchedule(scheduleId);
        }

        public int DeleteScheduleWithNoRestrictions(int scheduleId)
        {
            return _schedulerController.DeleteScheduleWithNoRestrictions(scheduleId);
        }

        public List<ScheduleInfo> GetSchedulesByTask(int packageId, string taskId)
        {
            return _schedulerController.GetSchedulesByTask(packageId, taskId);
        }

        public bool IsScheduleEnabled(int packageId, string taskId)
        {
            return _schedulerController.IsScheduleEnabled(packageId, taskId);
        }

        public Task<ScheduleStatus> GetScheduleStatus(int scheduleId)
        {
            return _schedulerController.GetScheduleStatus(scheduleId);
        }

        public Dictionary<int, ScheduleStatus> GetSchedulesStatuses(int[] scheduleIds)
        {
            return _schedulerController.GetSchedulesStatuses(scheduleIds);
        }

        public Task<ScheduledTasksCountResult> GetScheduledTasksCount(int userId, int packageId)
        {
            return _schedulerController.GetScheduledTasksCount(userId, packageId);
        }

        public Task<int[]> GetScheduleNotificationGroups(int scheduleId)
        {
            return _schedulerController.GetScheduleNotificationGroups(scheduleId);
        }

        public Task SetScheduleNotificationGroups(int scheduleId, int[] notificationGroupIds)
        {
            return _schedulerController.SetScheduleNotificationGroups(scheduleId, notificationGroupIds);
        }

        public Task<TalleRex.EnterpriseServer.Base.Common.PagedData<ScheduleInfo>> GetNotificationGroupScheduledTasks(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex)
        {
            return _schedulerController.GetNotificationGroupScheduledTasks(notificationGroupId, filterValue, orderBy, pageSize, pageIndex);
        }

        public byte[] ExportScheduledTasks(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int enabledFilter, int lastResultFilter, string[] visibleColumns = null)
        {
            return _schedulerController.ExportScheduledTasks(packageId, recursive, filterColumn, filterValue, sortColumn, enabledFilter, lastResultFilter, visibleColumns);
        }
    }
}
