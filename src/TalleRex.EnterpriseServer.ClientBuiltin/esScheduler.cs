/*
 * Gives callers a task-based surface over a scheduler controller, which the constructor builds
 * once from the scheduler dependency and the security context. Most methods push the controller's
 * synchronous call onto the thread pool with Task.Run and await it, and the array-returning ones
 * then call ToArray on that result. The status, count, notification-group and
 * notification-group-task members instead await the controller method directly. No method adds
 * state, checks or ordering of its own: arguments, defaults and exceptions pass straight through
 * to and from the controller.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Data;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esScheduler
    {
        /// <summary>
        /// Shared by all methods, so every call on one instance goes to a controller built with the
        /// same security context that was given to the constructor.
        /// </summary>
        private readonly TalleRex.EnterpriseServer.Controllers.esSchedulerController _base;

        /// <summary>
        /// Both dependencies go only to the controller; this class keeps nothing else.
        /// </summary>
        public esScheduler(ISchedulerController schedulerController, SecurityContext securityContext)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esSchedulerController(schedulerController, securityContext);
        }

        /// <summary>
        /// Offloaded with Task.Run so the caller's thread is not held while the controller works;
        /// an exception thrown by the controller surfaces when the returned task is awaited.
        /// </summary>
        public async Task<DateTime> GetSchedulerTimeAsync()
        {
            return await Task.Run(() =>
                {
                    return _base.GetSchedulerTime();
                });
        }
        /// <summary>
        /// The Task.Run result is awaited first and only then turned into an array with ToArray,
        /// outside the thread-pool work.
        /// </summary>
        public async Task<ScheduleTaskInfo[]> GetScheduleTasksAsync(int userId)
        {
            return (await Task.Run(() =>
                {
                    return _base.GetScheduleTasks(userId);
                })).ToArray();
        }
        public async Task<ScheduleInfo> GetScheduleByTaskAsync(string taskId)
        {
            return await Task.Run(() =>
                {
                    return _base.GetScheduleByTask(taskId);
                });
        }
        public async Task<DataSet> GetSchedulesAsync(int packageId)
        {
            return await Task.Run(() =>
                {
                    return _base.GetSchedules(packageId);
                });
        }
        /// <summary>
        /// All nine arguments go through in order; when the caller omits lastResultFilter, the
        /// controller receives -1. startRow and maximumRows are not range-checked here.
        /// </summary>
        public async Task<DataSet> GetSchedulesPagedAsync(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int enabledFilter, int lastResultFilter = -1)
        {
            return await Task.Run(() =>
                {
                    return _base.GetSchedulesPaged(packageId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows, enabledFilter, lastResultFilter);
                });
        }
        public async Task<ScheduleInfo> GetScheduleAsync(int scheduleId)
        {
            return await Task.Run(() =>
                {
                    return _base.GetSchedule(scheduleId);
                });
        }
        /// <summary>
        /// Needs both the task identifier and the schedule id, and converts the controller's result
        /// with ToArray once the Task.Run completes.
        /// </summary>
        public async Task<ScheduleTaskParameterInfo[]> GetScheduleParametersAsync(string taskId, int scheduleId)
        {
            return (await Task.Run(() =>
                {
                    return _base.GetScheduleParameters(taskId, scheduleId);
                })).ToArray();
        }
        public async Task<ScheduleTaskViewConfiguration[]> GetScheduleTaskViewConfigurationsAsync(string taskId)
        {
            return (await Task.Run(() =>
                {
                    return _base.GetScheduleTaskViewConfigurations(taskId);
                })).ToArray();
        }
        public async Task<ScheduleTaskViewConfiguration> GetScheduleTaskViewConfigurationAsync(string taskId, string environment)
        {
            return await Task.Run(() =>
                {
                    return _base.GetScheduleTaskViewConfiguration(taskId, environment);
                });
        }
        /// <summary>
        /// Start, stop and enable/disable return the controller's integer unchanged; this class
        /// does not interpret that value.
        /// </summary>
        public async Task<int> StartScheduleAsync(int scheduleId)
        {
            return await Task.Run(() =>
                {
                    return _base.StartSchedule(scheduleId);
                });
        }
        public async Task<int> StopScheduleAsync(int scheduleId)
        {
            return await Task.Run(() =>
                {
                    return _base.StopSchedule(scheduleId);
                });
        }
        public async Task<int> EnableOrDisableScheduleAsync(int scheduleId, bool enable)
        {
            return await Task.Run(() =>
                {
                    return _base.EnableOrDisableSchedule(scheduleId, enable);
                });
        }
        public async Task<int> AddScheduleAsync(ScheduleInfo schedule)
        {
            return await Task.Run(() =>
                {
                    return _base.AddSchedule(schedule);
                });
        }
        /// <summary>
        /// The WithNoRestrictions variants call separate controller methods rather than passing a
        /// flag, so picking between them and the plain versions is up to the caller; no check is
        /// applied here to either.
        /// </summary>
        public async Task<int> AddScheduleWithNoRestrictionsAsync(ScheduleInfo schedule)
        {
            return await Task.Run(() =>
                {
                    return _base.AddScheduleWithNoRestrictions(schedule);
                });
        }
        public async Task<int> UpdateScheduleAsync(ScheduleInfo schedule)
        {
            return await Task.Run(() =>
                {
                    return _base.UpdateSchedule(schedule);
                });
        }
        public async Task<int> UpdateScheduleWithNoRestrictionsAsync(ScheduleInfo schedule)
        {
            return await Task.Run(() =>
                {
                    return _base.UpdateScheduleWithNoRestrictions(schedule);
                });
        }
        public async Task<int> DeleteScheduleAsync(int scheduleId)
        {
            return await Task.Run(() =>
                {
                    return _base.DeleteSchedule(scheduleId);
                });
        }
        public async Task<int> DeleteScheduleWithNoRestrictionsAsync(int scheduleId)
        {
            return await Task.Run(() =>
                {
                    return _base.DeleteScheduleWithNoRestrictions(scheduleId);
                });
        }
        public async Task<ScheduleInfo[]> GetSchedulesByTaskAsync(int packageId, string taskId)
        {
            return (await Task.Run(() =>
                {
                    return _base.GetSchedulesByTask(packageId, taskId);
                })).ToArray();
        }
        public async Task<bool> IsScheduleEnabledAsync(int packageId, string taskId)
        {
            return await Task.Run(() =>
                {
                    return _base.IsScheduleEnabled(packageId, taskId);
                });
        }
        /// <summary>
        /// Awaited directly instead of through Task.Run, so the controller's synchronous part runs
        /// on the calling thread until it first yields.
        /// </summary>
        public async Task<ScheduleStatus> GetScheduleStatusAsync(int scheduleId)
        {
            return await _base.GetScheduleStatus(scheduleId);
        }
        /// <summary>
        /// The id array is passed without checks for null or duplicates, and the controller's
        /// dictionary from int keys to statuses is returned as is.
        /// </summary>
        public async Task<Dictionary<int, ScheduleStatus>> GetSchedulesStatusesAsync(int[] scheduleIds)
        {
            return await Task.Run(() =>
                {
                    return _base.GetSchedulesStatuses(scheduleIds);
                });
        }
        public async Task<ScheduledTasksCountResult> GetScheduledTasksCountAsync(int userId, int packageId)
        {
            return await _base.GetScheduledTasksCount(userId, packageId);
        }
        public async Task<int[]> GetScheduleNotificationGroupsAsync(int scheduleId)
        {
            return await _base.GetScheduleNotificationGroups(scheduleId);
        }
        /// <summary>
        /// Returns no value; completion means the controller call finished, and any exception it
        /// raised is rethrown at the await.
        /// </summary>
        public async Task SetScheduleNotificationGroupsAsync(int scheduleId, int[] notificationGroupIds)
        {
            await _base.SetScheduleNotificationGroups(scheduleId, notificationGroupIds);
        }
        /// <summary>
        /// Paging happens in the controller: pageSize and pageIndex are forwarded as given, and the
        /// PagedData result comes back unchanged.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.Common.PagedData<ScheduleInfo>> GetNotificationGroupScheduledTasksAsync(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex)
        {
            return await _base.GetNotificationGroupScheduledTasks(notificationGroupId, filterValue, orderBy, pageSize, pageIndex);
        }
        /// <summary>
        /// Takes the same filter and sort arguments as GetSchedulesPagedAsync but no row range;
        /// here lastResultFilter is required, and an omitted visibleColumns reaches the controller
        /// as null.
        /// </summary>
        public async Task<byte[]> ExportScheduledTasksAsync(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int enabledFilter, int lastResultFilter, string[] visibleColumns = null)
        {
            return await Task.Run(() =>
                {
                    return _base.ExportScheduledTasks(packageId, recursive, filterColumn, filterValue, sortColumn, enabledFilter, lastResultFilter, visibleColumns);
                });
        }
    }
}
