using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using Task = System.Threading.Tasks.Task;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Common;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esTasks: passes each call on to the task manager, which holds the running and
    /// finished background tasks and their logs.
    /// </summary>
    public class esTasksController
    {
        private readonly ITaskManager _taskManager;
        private readonly ITaskController _taskController;
        private readonly ISchedulerController _schedulerController;
        private readonly SecurityContext _securityContext;

        public esTasksController(ITaskManager taskManager, ITaskController taskController, ISchedulerController schedulerController, SecurityContext securityContext)
        {
            _taskManager = taskManager;
            _taskController = taskController;
            _schedulerController = schedulerController;
            _securityContext = securityContext;
        }

        public BackgroundTask GetTask(string taskId)
        {
            return _taskManager.GetTask(taskId);
        }

        public BackgroundTask GetTaskWithLogRecords(string taskId, DateTime startLogTime)
        {
            return _taskManager.GetTaskWithLogRecords(taskId, startLogTime);
        }

        public Task<BackgroundTaskTinyView> GetTaskWithLogRecordsNextBySeverityList(string taskId, int lastLogId, int[] severityList, int pageSize)
        {
            return _taskManager.GetTaskWithLogRecordsNextBySeverityList(taskId, lastLogId, severityList, pageSize);
        }

        public Task<BackgroundTaskTinyView> GetTaskWithLogRecordsOldBySeverityList(string taskId, int beforeLogId, int[] severityList, int pageSize)
        {
            return _taskManager.GetTaskWithLogRecordsOldBySeverityList(taskId, beforeLogId, severityList, pageSize);
        }

        public List<BackgroundTaskLogRecord> GetLogRecordsNext(string taskId, int lastLogId)
        {
            return _taskManager.GetLogRecordsNext(taskId, lastLogId);
        }

        public List<BackgroundTaskLogRecord> GetLogRecordsOldPage(string taskId, int logId)
        {
            return _taskManager.GetLogRecordsOldPage(taskId, logId);
        }

        public int GetTasksNumber()
        {
            return _taskManager.GetTasksNumber();
        }

        public List<BackgroundTask> GetRunningTasks(string nameFilter)
        {
            return _taskManager.GetRunningTasks(nameFilter);
        }

        public Task<TaskLogSummary> GetTaskLogSummary(string taskId, int maxRecords)
        {
            return _taskManager.GetTaskLogSummary(taskId, maxRecords);
        }

        public List<BackgroundTask> GetUserTasks(int userId)
        {
            return _taskManager.GetUserTasks(userId);
        }

        public List<string> GetProcessTaskNames(BackgroundTaskStatus status)
        {
            return _taskManager.GetProcessTaskNames(status);
        }

        public List<BackgroundTask> GetUserCompletedTasks(int userId)
        {
            return _taskManager.GetUserCompletedTasks(userId);
        }

        public void SetTaskNotifyOnComplete(string taskId)
        {
            _taskManager.SetTaskNotifyOnComplete(taskId);
        }

        public void StopTask(string taskId)
        {
            _taskManager.StopTask(taskId);
        }

        public void UpdateTaskConcurrency(string taskId, int maxNumberOfSimultaneousTasks)
        {
            _taskManager.UpdateTaskConcurrency(taskId, maxNumberOfSimultaneousTasks);
        }

        public void PauseTask(string taskId)
        {
            _taskManager.PauseTask(taskId);
        }

        public void ResumeTask(string taskId)
        {
            _taskManager.ResumeTask(taskId);
        }

        public void PauseAllActiveScheduledTasks()
        {
            _taskManager.PauseAllActiveScheduledTasks();
        }

        public BackgroundTask[] GetActivePauseableScheduledTasks()
        {
            return _taskManager.GetActivePauseableScheduledTasks();
        }

        public void StopTasks(string[] taskIds)
        {
            _taskManager.StopTasks(taskIds);
        }

        public void ForceClearCurrentTasks()
        {
            _taskManager.ForceClearCurrentTasks();
        }

        public void RestartTasks(string[] taskIds)
        {
            _taskManager.RestartTasks(taskIds);
        }

        public void ResetSyslog()
        {
            _taskManager.ResetSyslog();
        }

        public bool TestSyslogConnection(string host, string protocol, string format, bool ignoreCertErrors)
        {
            return _taskManager.TestSyslogConnection(host, protocol, format, ignoreCertErrors);
        }

        public int GetRunningTasksCount(int userId)
        {
            return _taskManager.GetRunningTasksCount(userId);
        }

        public Task<int> GetFailedTasksCount(int packageId)
        {
            return _taskManager.GetFailedTasksCount(packageId);
        }

        public Task<int> GetCompletedTasksCount(int packageId)
        {
            return _taskManager.GetCompletedTasksCount(packageId);
        }

        public Task<IDictionary<DayOfWeek, int>> GetCompletedTasksCountForLastWeek(int packageId)
        {
            return _taskManager.GetCompletedTasksCountForLastWeek(packageId);
        }
    }
}
