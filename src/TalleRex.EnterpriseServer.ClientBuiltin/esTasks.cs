using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using Task = System.Threading.Tasks.Task;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Common;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// In-process wrapper over esTasksController: each method forwards to the controller, so
    /// callers reach it without a network hop.
    /// </summary>
    public class esTasks
    {
        private readonly esTasksController _base;

        public esTasks(ITaskManager taskManager
            , ITaskController taskController
            , ISchedulerController schedulerController
            , SecurityContext securityContext)
        {
            // The controller is built here from the injected services, so every esTasks instance
            // owns its own controller and shares the passed-in security context.
            _base = new esTasksController(taskManager, taskController, schedulerController, securityContext);
        }

		/// <summary>
		/// Gets the Task object
		/// </summary>
		/// <param name="taskId">Task Id</param>
		/// <returns>Background task</returns>
		public async Task<BackgroundTask> GetTaskAsync(string taskId)
		{
            // Task.Run moves the synchronous controller call onto a thread-pool thread so the
            // caller's await does not block; exceptions from the controller surface when awaited.
            return await Task.Run<BackgroundTask>(() =>
            {
                return _base.GetTask(taskId);
            });
        }

		/// <summary>
		/// Gets the Task object with log records
		/// </summary>
		/// <param name="taskId">Task Id</param>
		/// <param name="startLogTime">Timestamp of logs to retrieve.</param>
		/// <returns>Background task</returns>
		public async Task<BackgroundTask> GetTaskWithLogRecordsAsync(string taskId, DateTime startLogTime)
		{
            return await Task.Run<BackgroundTask>(() =>
            {
                return _base.GetTaskWithLogRecords(taskId, startLogTime);
            });
        }

		/// <summary>
		/// Gets the Task object with log records
		/// </summary>
		/// <param name="taskId">Task Id</param>
		/// <param name="lastLogId">Log record id to continue from.</param>
		/// <param name="severityList">Severities of logs to retrieve.</param>
		/// <param name="pageSize">Number of logs to retrieve.</param>
		/// <returns>Background task view</returns>
		public async Task<BackgroundTaskTinyView> GetTaskWithLogRecordsNextBySeverityListAsync(string taskId, int lastLogId, int[] severityList, int pageSize)
		{
			// The controller method is already asynchronous, so it is awaited directly without
			// Task.Run.
			return await _base.GetTaskWithLogRecordsNextBySeverityList(taskId, lastLogId, severityList, pageSize);
		}

		/// <summary>
		/// Gets the Task object with log records
		/// </summary>
		/// <param name="taskId">Task Id</param>
		/// <param name="beforeLogId">Log record id to continue from.</param>
		/// <param name="severityList">Severities of logs to retrieve.</param>
		/// <param name="pageSize">Number of logs to retrieve.</param>
		/// <returns>Background task view</returns>
		public async Task<BackgroundTaskTinyView> GetTaskWithLogRecordsOldBySeverityListAsync(string taskId, int beforeLogId, int[] severityList, int pageSize)
		{
			return await _base.GetTaskWithLogRecordsOldBySeverityList(taskId, beforeLogId, severityList, pageSize);
		}

		/// <summary>
		/// Gets log records of the task
		/// </summary>
		/// <param name="taskId">Task Id</param>
		/// <param name="lastLogId">Log record id to continue from.</param>
		/// <returns>Array of log records</returns>
		public async Task<BackgroundTaskLogRecord[]> GetLogRecordsNextAsync(string taskId, int lastLogId)
		{
            // The controller returns a List; ToArray copies it into the array shape the public API
            // exposes, after the background call completes.
            return (await Task.Run<List<BackgroundTaskLogRecord>>(() =>
            {
                // lastLogId is the id of the last record the caller already holds; paging
                // continues after it.
                return _base.GetLogRecordsNext(taskId, lastLogId);
            })).ToArray();
        }

		/// <summary>
		/// Gets log records of the task
		/// </summary>
		/// <param name="taskId">Task Id</param>
		/// <param name="logId">Log record id to continue from.</param>
		/// <returns>Array of log records</returns>
		public async Task<BackgroundTaskLogRecord[]> GetLogRecordsOldPageAsync(string taskId, int logId)
		{
            // Pages backwards from logId, the counterpart of GetLogRecordsNextAsync.
            return (await Task.Run<List<BackgroundTaskLogRecord>>(() =>
            {
                return _base.GetLogRecordsOldPage(taskId, logId);
            })).ToArray();
        }

		/// <summary>
		/// Gets the number of all tasks in the system
		/// </summary>
		/// <returns>Count of tasks</returns>
		public async Task<int> GetTasksNumberAsync()
		{
            return await Task.Run<int>(() =>
            {
                return _base.GetTasksNumber();
            });
        }

		/// <summary>
		/// Gets all short running active tasks
		/// </summary>
		/// <param name="nameFilter">Filter criteria by the Task name. Conditions: ! - NOT; ? - any single character; * - any string; ^ - start of string; '' - string of words and space. Example: 'copy*files file?.tmp'</param>
		/// <returns>Array of background tasks</returns>
		public async Task<BackgroundTask[]> GetRunningTasksAsync(string nameFilter)
		{
            // nameFilter is passed through unchanged; its pattern syntax is interpreted by the
            // controller.
            return (await Task.Run<List<BackgroundTask>>(() =>
            {
                return _base.GetRunningTasks(nameFilter);
            })).ToArray();
        }

		/// <summary>
		/// Gets a log summary for one task, limited by maxRecords; the controller call is
		/// asynchronous and is awaited directly.
		/// </summary>
		public async Task<TaskLogSummary> GetTaskLogSummaryAsync(string taskId, int maxRecords)
		{
			return await _base.GetTaskLogSummary(taskId, maxRecords);
		}

		/// <summary>
		/// Gets the list of user tasks
		/// </summary>
		/// <param name="userId">User id</param>
		/// <returns>Array of background tasks</returns>
		public async Task<BackgroundTask[]> GetUserTasksAsync(int userId)
		{
            return (await Task.Run<List<BackgroundTask>>(() =>
            {
                return _base.GetUserTasks(userId);
            })).ToArray();
        }

		/// <summary>
		/// Gets the list of unique task by selected state
		/// </summary>
		/// <param name="status">Task status</param>
		/// <returns>Array of task name (ItemName) strings</returns>
		public async Task<string[]> GetProcessTaskNamesAsync(BackgroundTaskStatus status)
		{
            // Returns unique task names for the given status, copied from the controller's list
            // into an array.
            return (await Task.Run<List<string>>(() =>
            {
                return _base.GetProcessTaskNames(status);
            })).ToArray();
        }

		/// <summary>
		/// Gets the list of completed user tasks
		/// </summary>
		/// <param name="userId">User id</param>
		/// <returns>Array of background tasks</returns>
		public async Task<BackgroundTask[]> GetUserCompletedTasksAsync(int userId)
		{
            return (await Task.Run<List<BackgroundTask>>(() =>
            {
                return _base.GetUserCompletedTasks(userId);
            })).ToArray();
        }

		/// <summary>
		/// Sets the flag that indicates that the task completion notification should be sent to user
		/// </summary>
		/// <param name="taskId">Task Id</param>
		public async Task SetTaskNotifyOnCompleteAsync(string taskId)
		{
            await Task.Run(() =>
            {
                _base.SetTaskNotifyOnComplete(taskId);
            });
        }

		/// <summary>
		/// Stops task execution
		/// </summary>
		/// <param name="taskId">Task Id</param>
		public async Task StopTaskAsync(string taskId)
		{
            await Task.Run(() =>
            {
                _base.StopTask(taskId);
            });
        }

		/// <summary>
		/// Updates task max concurrent tasks
		/// </summary>
		/// <param name="taskId">Task Id</param>
		/// <param name="maxNumberOfSimultaneousTasks">Max number of simultaneous task executions.</param>
		public async Task UpdateTaskConcurrencyAsync(string taskId, int maxNumberOfSimultaneousTasks)
		{
            // maxNumberOfSimultaneousTasks is passed through without range checks here; any
            // validation is left to the controller.
            await Task.Run(() =>
            {
                _base.UpdateTaskConcurrency(taskId, maxNumberOfSimultaneousTasks);
            });
        }

		/// <summary>
		/// Suspends task execution
		/// </summary>
		/// <param name="taskId">Task Id</param>
		public async Task PauseTaskAsync(string taskId)
		{
            await Task.Run(() =>
            {
                _base.PauseTask(taskId);
            });
        }

		/// <summary>
		/// Resumes task execution
		/// </summary>
		/// <param name="taskId">Task Id</param>
		public async Task ResumeTaskAsync(string taskId)
		{
            await Task.Run(() =>
            {
                _base.ResumeTask(taskId);
            });
        }

		/// <summary>
		/// Suspends running scheduled tasks
		/// </summary>
		public async Task PauseAllActiveScheduledTasksAsync()
		{
            await Task.Run(() =>
            {
                _base.PauseAllActiveScheduledTasks();
            });
        }

		/// <summary>
		/// Returns list of Background Tasks
		/// </summary>
		/// <returns>Array of background tasks</returns>
		public async Task<BackgroundTask[]> GetActivePauseableScheduledTasksAsync()
		{
			// The controller already returns an array, so no ToArray copy is made.
			return await Task.Run<BackgroundTask[]>(() =>
			{
				return _base.GetActivePauseableScheduledTasks();
			});
        }

		/// <summary>
		/// Stops the task
		/// </summary>
		/// <param name="taskIds">Task id</param>
		public async Task StopTasksAsync(string[] taskIds)
		{
            // The whole id array is handed over in one call; how null or empty arrays are handled
            // is decided by the controller.
            await Task.Run(() =>
            {
                _base.StopTasks(taskIds);
            });
        }

		/// <summary>
		/// Deletes task from the task queue without stopping
		/// </summary>
		public async Task ForceClearCurrentTasksAsync()
		{
            // Clears current tasks from the queue without stopping them, so work already running
            // may continue.
            await Task.Run(() =>
            {
                _base.ForceClearCurrentTasks();
            });
        }

		/// <summary>
		/// Stops the task correctly if is currently running and add it to the queue.
		/// This will force execution of the task immediately.
		/// </summary>
		/// <param name="taskIds">Task id</param>
		public async Task RestartTasksAsync(string[] taskIds)
		{
            // Runs as one background call for all ids rather than one call per task.
            await Task.Run(() =>
            {
                _base.RestartTasks(taskIds);
            });
        }

		/// <summary>
		/// Resets the Syslog connection without affecting Task Manager.
		/// </summary>
		public async Task ResetSyslogAsync()
		{
            await Task.Run(() =>
            {
                _base.ResetSyslog();
            });
        }

		/// <summary>
		/// Tests connection to the specified Syslog server without affecting Task Manager.
		/// </summary>
		/// <returns>true if connection succeeded; otherwise false.</returns>
		public async Task<bool> TestSyslogConnectionAsync(string host, string protocol, string format, bool ignoreCertErrors)
		{
            return await Task.Run<bool>(() =>
            {
                // ignoreCertErrors is forwarded so a test connection can succeed against a server
                // whose certificate would otherwise be rejected.
                return _base.TestSyslogConnection(host, protocol, format, ignoreCertErrors);
            });
        }

		/// <summary>
		/// Gets number of running tasks by user id
		/// </summary>
		/// <param name="userId">User id</param>
		/// <returns>int Count of task</returns>
		public async Task<int> GetRunningTasksCountAsync(int userId)
		{
            return await Task.Run<int>(() =>
            {
                return _base.GetRunningTasksCount(userId);
            });
        }

        /// <summary>
        /// Gets number of failed tasks by package id
        /// </summary>
        /// <param name="packageId">Package id</param>
        /// <returns>int Count of task</returns>
        public async Task<int> GetFailedTasksCountAsync(int packageId)
        {
            // The failed, completed and weekly counts are asynchronous in the controller and are
            // awaited directly.
            return await _base.GetFailedTasksCount(packageId);

        }

        /// <summary>
        /// Gets number of completed tasks by package id
        /// </summary>
        /// <param name="packageId">Package id</param>
        /// <returns>int Count of task</returns>
        public async Task<int> GetCompletedTasksCountAsync(int packageId)
        {
            return await _base.GetCompletedTasksCount(packageId);
        }

        /// <summary>
        /// Gets number of completed tasks by package id for last week
        /// </summary>
        /// <param name="packageId">Package id</param>
        /// <returns>Dictionary with day of week and number of completed tasks</returns>
        public async Task<IDictionary<DayOfWeek, int>> GetCompletedTasksCountForLastWeekAsync(int packageId)
        {
            // The result is keyed by DayOfWeek, one entry per day of the last week as built by the
            // controller.
            return await _base.GetCompletedTasksCountForLastWeek(packageId);

        }
    }
}
