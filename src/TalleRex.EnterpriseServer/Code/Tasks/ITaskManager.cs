using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.EnterpriseServer.Code.Tasks
{
    /// <summary>
    /// Runs and records background tasks: a task is opened with StartTask and closed by
    /// disposing what it returns; Write and WriteError add log records to the open task. It also
    /// answers for the tasks it holds (state, log records, counts) and stops, pauses, resumes
    /// and restarts them (esTasks).
    /// </summary>
    public interface ITaskManager
    {
        IDisposable StartTask(string source, string taskName, string itemName);
        void WriteInfo(string source, string taskName, string itemName, string parameters);
        void WriteWarning(string source, string taskName, string itemName, string warningText, string parameters);
        void Write(string text);
        void WriteError(Exception ex, string text);

        BackgroundTask GetTask(string taskId);
        BackgroundTask GetTaskWithLogRecords(string taskId, DateTime startLogTime);
        Task<BackgroundTaskTinyView> GetTaskWithLogRecordsNextBySeverityList(string taskId, int lastLogId, int[] severityList, int pageSize);
        Task<BackgroundTaskTinyView> GetTaskWithLogRecordsOldBySeverityList(string taskId, int beforeLogId, int[] severityList, int pageSize);
        List<BackgroundTaskLogRecord> GetLogRecordsNext(string taskId, int lastLogId);
        List<BackgroundTaskLogRecord> GetLogRecordsOldPage(string taskId, int logId);
        int GetTasksNumber();
        List<BackgroundTask> GetRunningTasks(string nameFilter);
        Task<TaskLogSummary> GetTaskLogSummary(string taskId, int maxRecords);
        List<BackgroundTask> GetUserTasks(int userId);
        List<string> GetProcessTaskNames(BackgroundTaskStatus status);
        List<BackgroundTask> GetUserCompletedTasks(int userId);
        void SetTaskNotifyOnComplete(string taskId);
        void StopTask(string taskId);
        void UpdateTaskConcurrency(string taskId, int maxNumberOfSimultaneousTasks);
        void PauseTask(string taskId);
        void ResumeTask(string taskId);
        void PauseAllActiveScheduledTasks();
        BackgroundTask[] GetActivePauseableScheduledTasks();
        void StopTasks(string[] taskIds);
        void ForceClearCurrentTasks();
        void RestartTasks(string[] taskIds);
        void ResetSyslog();
        bool TestSyslogConnection(string host, string protocol, string format, bool ignoreCertErrors);
        int GetRunningTasksCount(int userId);
        Task<int> GetFailedTasksCount(int packageId);
        Task<int> GetCompletedTasksCount(int packageId);
        Task<IDictionary<DayOfWeek, int>> GetCompletedTasksCountForLastWeek(int packageId);
    }
}
