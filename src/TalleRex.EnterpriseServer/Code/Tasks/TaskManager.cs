using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

namespace TalleRex.EnterpriseServer.Code.Tasks
{
    /// <summary>
    /// Running tasks live in a process-wide table (the code that runs a task holds it open in its own scope); a
    /// finished task is written to the audit log and kept in BackgroundTasks, whose entity holds only its id, so the
    /// task itself and its owner go to BackgroundTaskParameters rows.
    /// </summary>
    public class TaskManager : ITaskManager
    {
        internal const string ParamTaskId = "TaskId";
        internal const string ParamUserId = "UserId";
        internal const string ParamEffectiveUserId = "EffectiveUserId";
        internal const string ParamTask = "Task";

        private const int LogPageSize = 100;
        private const int CompletedTasksShown = 100;

        private static readonly ConcurrentDictionary<string, RunningTask> Running = new();
        private static readonly ConcurrentDictionary<string, int> Concurrency = new();
        private static readonly ConcurrentDictionary<string, SyslogSender?> Syslog = new();

        private readonly EnterpriseServerContext _db;
        private readonly IDbContextFactory _dbFactory;
        private readonly SecurityContext _security;
        private readonly IServiceProvider _services;
        private readonly List<RunningTask> _scopeTasks = new();
        private string? _database;

        public TaskManager(EnterpriseServerContext db, IDbContextFactory dbFactory, SecurityContext security, IServiceProvider services)
        {
            _db = db;
            _dbFactory = dbFactory;
            _security = security;
            _services = services;
        }

        /// <summary>Tasks of other databases (other hosts or tests in this process) stay out of this one's lists.</summary>
        private string Database => _database ??= _db.Database.GetConnectionString() ?? string.Empty;

        private IEnumerable<RunningTask> RunningHere => Running.Values.Where(t => t.Database == Database);

        private RunningTask? Current
        {
            get { lock (_scopeTasks) return _scopeTasks.Count > 0 ? _scopeTasks[^1] : null; }
        }

        public IDisposable StartTask(string source, string taskName, string itemName) =>
            Start(source, taskName, itemName, 0, 0, out _);

        /// <summary>
        /// Starts a schedule's run: the task carries its schedule (so that restarting it reruns the schedule) and its
        /// audit record the schedule's space (so that it counts among the space's tasks); gives the task's id.
        /// </summary>
        internal IDisposable StartScheduledTask(string source, string taskName, string itemName, int scheduleId, int packageId, out string taskId) =>
            Start(source, taskName, itemName, scheduleId, packageId, out taskId);

        private IDisposable Start(string source, string taskName, string itemName, int scheduleId, int packageId, out string taskId)
        {
            var task = new RunningTask(Database, _security.UserId, _security.EffectiveUserId, ResolveUserName())
            {
                PackageId = packageId,
                Task =
                {
                    TaskId = Guid.NewGuid().ToString("N"),
                    ScheduleId = scheduleId,
                    Source = source ?? string.Empty,
                    TaskName = taskName ?? string.Empty,
                    ItemName = itemName ?? string.Empty,
                    StartDate = DateTime.UtcNow,
                    Status = BackgroundTaskStatus.Running,
                    Log = new List<BackgroundTaskLogRecord>()
                },
                Started = DateTimeOffset.Now
            };
            Running[task.Task.TaskId] = task;
            lock (_scopeTasks)
                _scopeTasks.Add(task);
            taskId = task.Task.TaskId;
            return new TaskCompletion(this, task);
        }

        public void WriteInfo(string source, string taskName, string itemName, string parameters)
        {
            var now = DateTimeOffset.Now;
            WriteAuditRecord(source, taskName, itemName, now, now, (int)AuditLogSeverity.Information, ParseParameters(parameters), []);
        }

        public void WriteWarning(string source, string taskName, string itemName, string warningText, string parameters)
        {
            var now = DateTimeOffset.Now;
            var record = new BackgroundTaskLogRecord { LogId = 1, Date = now.UtcDateTime, Severity = (int)AuditLogSeverity.Warning, Text = warningText ?? string.Empty };
            WriteAuditRecord(source, taskName, itemName, now, now, (int)AuditLogSeverity.Warning, ParseParameters(parameters), [record]);
        }

        public void Write(string text)
        {
            var task = Current;
            if (task != null)
            {
                task.Add(AuditLogSeverity.Information, text, null);
                return;
            }

            var now = DateTimeOffset.Now;
            var record = new BackgroundTaskLogRecord { LogId = 1, Date = now.UtcDateTime, Severity = (int)AuditLogSeverity.Information, Text = text ?? string.Empty };
            WriteAuditRecord(nameof(AuditLogSource.EnterpriseServer), "Write", string.Empty, now, now, record.Severity, [], [record]);
        }

        public void WriteError(Exception ex, string text)
        {
            var task = Current;
            if (task != null)
            {
                task.Add(AuditLogSeverity.Error, text ?? ex?.Message, ex?.ToString());
                return;
            }

            var now = DateTimeOffset.Now;
            var record = new BackgroundTaskLogRecord
            {
                LogId = 1, Date = now.UtcDateTime, Severity = (int)AuditLogSeverity.Error,
                Text = text ?? ex?.Message ?? string.Empty, ExceptionStackTrace = ex?.ToString()
            };
            WriteAuditRecord(nameof(AuditLogSource.EnterpriseServer), "WriteError", ex?.GetType().Name ?? string.Empty, now, now, record.Severity, [], [record]);
        }

        public BackgroundTask GetTask(string taskId)
        {
            var task = FindTask(taskId);
            if (task == null)
                return null;
            var copy = Copy(task, null);
            copy.Log = new List<BackgroundTaskLogRecord>();
            return copy;
        }

        public BackgroundTask GetTaskWithLogRecords(string taskId, DateTime startLogTime)
        {
            var task = FindTask(taskId);
            return task == null ? null : Copy(task, r => r.Date >= startLogTime);
        }

        public Task<BackgroundTaskTinyView> GetTaskWithLogRecordsNextBySeverityList(string taskId, int lastLogId, int[] severityList, int pageSize)
        {
            var task = FindTask(taskId);
            if (task == null)
                return Task.FromResult<BackgroundTaskTinyView>(null);
            var records = BySeverity(task.Log, severityList).Where(r => r.LogId > lastLogId).OrderBy(r => r.LogId).Take(PageSize(pageSize));
            return Task.FromResult(Tiny(task, records));
        }

        public Task<BackgroundTaskTinyView> GetTaskWithLogRecordsOldBySeverityList(string taskId, int beforeLogId, int[] severityList, int pageSize)
        {
            var task = FindTask(taskId);
            if (task == null)
                return Task.FromResult<BackgroundTaskTinyView>(null);
            var records = BySeverity(task.Log, severityList).Where(r => beforeLogId <= 0 || r.LogId < beforeLogId)
                .OrderByDescending(r => r.LogId).Take(PageSize(pageSize)).OrderBy(r => r.LogId);
            return Task.FromResult(Tiny(task, records));
        }

        public List<BackgroundTaskLogRecord> GetLogRecordsNext(string taskId, int lastLogId)
        {
            var task = FindTask(taskId);
            return task == null ? new List<BackgroundTaskLogRecord>() : task.Log.Where(r => r.LogId > lastLogId).OrderBy(r => r.LogId).ToList();
        }

        public List<BackgroundTaskLogRecord> GetLogRecordsOldPage(string taskId, int logId)
        {
            var task = FindTask(taskId);
            if (task == null)
                return new List<BackgroundTaskLogRecord>();
            return task.Log.Where(r => logId <= 0 || r.LogId < logId).OrderByDescending(r => r.LogId).Take(LogPageSize).OrderBy(r => r.LogId).ToList();
        }

        public int GetTasksNumber() => Visible(RunningHere).Count();

        public List<BackgroundTask> GetRunningTasks(string nameFilter)
        {
            var pattern = WildcardRegex(nameFilter);
            return Visible(RunningHere)
                .Where(t => pattern == null || pattern.IsMatch(t.Task.TaskName) || pattern.IsMatch(t.Task.ItemName ?? string.Empty))
                .OrderBy(t => t.Task.StartDate).Select(t => t.Snapshot(false)).ToList();
        }

        public Task<TaskLogSummary> GetTaskLogSummary(string taskId, int maxRecords)
        {
            var task = FindTask(taskId);
            if (task == null)
                return Task.FromResult<TaskLogSummary>(null);
            return Task.FromResult(new TaskLogSummary
            {
                TaskId = task.TaskId,
                TotalRecords = task.Log.Count,
                Records = task.Log.OrderByDescending(r => r.LogId).Take(Math.Max(0, maxRecords)).OrderBy(r => r.LogId).ToList()
            });
        }

        public List<BackgroundTask> GetUserTasks(int userId)
        {
            var users = UserTree(userId);
            return RunningHere.Where(t => users.Contains(t.EffectiveUserId) || users.Contains(t.UserId))
                .OrderBy(t => t.Task.StartDate).Select(t => t.Snapshot(false)).ToList();
        }

        public List<string> GetProcessTaskNames(BackgroundTaskStatus status)
        {
            return Visible(RunningHere).Where(t => t.Task.Status == status).Select(t => t.Task.TaskName).Distinct().ToList();
        }

        public List<BackgroundTask> GetUserCompletedTasks(int userId)
        {
            var users = UserTree(userId).Select(id => id.ToString(CultureInfo.InvariantCulture)).ToList();
            var taskIds = _db.BackgroundTaskParameters.AsNoTracking()
                .Where(p => p.Name == ParamEffectiveUserId && users.Contains(p.SerializerValue))
                .OrderByDescending(p => p.TaskID).Select(p => p.TaskID).Take(CompletedTasksShown).ToList();
            return _db.BackgroundTaskParameters.AsNoTracking()
                .Where(p => p.Name == ParamTask && taskIds.Contains(p.TaskID))
                .OrderByDescending(p => p.TaskID).Select(p => p.SerializerValue).ToList()
                .Select(Deserialize).Where(t => t != null)
                .Select(t => { t.Log = new List<BackgroundTaskLogRecord>(); return t; })
                .ToList();
        }

        public void SetTaskNotifyOnComplete(string taskId)
        {
            var task = FindRunning(taskId);
            if (task != null)
                task.NotifyOnComplete = true;
        }

        public void StopTask(string taskId)
        {
            var task = FindRunning(taskId);
            if (task == null || task.Task.Status == BackgroundTaskStatus.Terminating)
                return;
            task.Task.Status = BackgroundTaskStatus.Terminating;
            task.Add(AuditLogSeverity.Warning, $"Stop requested by {ResolveUserName()}", null);
        }

        public void UpdateTaskConcurrency(string taskId, int maxNumberOfSimultaneousTasks)
        {
            if (!_security.IsAdministrator)
                throw new UnauthorizedAccessException("Only an administrator sets how many tasks may run at once.");
            Concurrency[Database + "|" + taskId] = Math.Max(1, maxNumberOfSimultaneousTasks);
            WriteInfo(nameof(AuditLogSource.EnterpriseServer), nameof(UpdateTaskConcurrency), taskId,
                $"MaxNumberOfSimultaneousTasks={maxNumberOfSimultaneousTasks}");
        }

        public void PauseTask(string taskId)
        {
            var task = FindRunning(taskId);
            if (task == null || !task.Task.PauseAble || task.Task.Status != BackgroundTaskStatus.Running)
                return;
            task.Task.Status = BackgroundTaskStatus.WaitingForResources;
            task.Add(AuditLogSeverity.Information, $"Paused by {ResolveUserName()}", null);
        }

        public void ResumeTask(string taskId)
        {
            var task = FindRunning(taskId);
            if (task == null || task.Task.Status != BackgroundTaskStatus.WaitingForResources)
                return;
            task.Task.Status = BackgroundTaskStatus.Running;
            task.Add(AuditLogSeverity.Information, $"Resumed by {ResolveUserName()}", null);
        }

        public void PauseAllActiveScheduledTasks()
        {
            foreach (var task in GetActivePauseableScheduledTasks())
                PauseTask(task.TaskId);
        }

        public BackgroundTask[] GetActivePauseableScheduledTasks()
        {
            return Visible(RunningHere)
                .Where(t => t.Task.ScheduleId > 0 && t.Task.PauseAble && t.Task.Status == BackgroundTaskStatus.Running)
                .Select(t => t.Snapshot(false)).ToArray();
        }

        public void StopTasks(string[] taskIds)
        {
            foreach (var taskId in taskIds ?? [])
                StopTask(taskId);
        }

        /// <summary>
        /// Drops every running task of this database from the table, each finished with an error record, so that
        /// tasks whose runner died no longer block the update dashboard.
        /// </summary>
        public void ForceClearCurrentTasks()
        {
            if (!_security.IsAdministrator)
                throw new UnauthorizedAccessException("Only an administrator clears the running tasks.");
            foreach (var task in RunningHere.ToList())
            {
                task.Add(AuditLogSeverity.Error, $"Cleared by {ResolveUserName()}", null);
                Complete(task);
            }
        }

        /// <summary>
        /// A task is run again by its schedule; a task started by a user's action has nothing to rerun it.
        /// </summary>
        public void RestartTasks(string[] taskIds)
        {
            foreach (var taskId in taskIds ?? [])
            {
                var task = FindTask(taskId);
                if (task == null || task.ScheduleId <= 0)
                    continue;
                StopTask(taskId);
                _services.GetRequiredService<ISchedulerController>().StartSchedule(task.ScheduleId);
            }
        }

        public void ResetSyslog()
        {
            Syslog.TryRemove(Database, out _);
        }

        public bool TestSyslogConnection(string host, string protocol, string format, bool ignoreCertErrors)
        {
            try
            {
                new SyslogSender(host, protocol, format, ignoreCertErrors).Send((int)AuditLogSeverity.Information, nameof(AuditLogSource.EnterpriseServer), nameof(TestSyslogConnection),
                    "TalleRex syslog connection test");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public int GetRunningTasksCount(int userId) => GetUserTasks(userId).Count;

        public async Task<int> GetFailedTasksCount(int packageId)
        {
            var errors = new[] { (int)AuditLogSeverity.Error, (int)AuditLogSeverity.Exception };
            return await _db.AuditLog.AsNoTracking().CountAsync(a => a.PackageId == packageId && errors.Contains(a.SeverityId));
        }

        public async Task<int> GetCompletedTasksCount(int packageId)
        {
            return await _db.AuditLog.AsNoTracking().CountAsync(a => a.PackageId == packageId);
        }

        public async Task<IDictionary<DayOfWeek, int>> GetCompletedTasksCountForLastWeek(int packageId)
        {
            var since = DateTimeOffset.Now.Date.AddDays(-6);
            var dates = await _db.AuditLog.AsNoTracking().Where(a => a.PackageId == packageId)
                .Select(a => a.FinishDate).ToListAsync();
            var result = Enum.GetValues<DayOfWeek>().ToDictionary(d => d, _ => 0);
            foreach (var date in dates.Select(d => d.ToLocalTime().DateTime).Where(d => d >= since))
                result[date.DayOfWeek]++;
            return result;
        }

        private void Complete(RunningTask task)
        {
            lock (_scopeTasks)
                _scopeTasks.Remove(task);
            if (!Running.TryRemove(task.Task.TaskId, out _))
                return;

            var finished = task.Snapshot(true);
            finished.Completed = true;
            var finish = DateTimeOffset.Now;
            var id = WriteAuditRecord(finished.Source, finished.TaskName, finished.ItemName, task.Started, finish, finished.Severity, [],
                finished.Log, task.UserId, task.UserName, task.PackageId);

            using var db = _dbFactory.Create();
            var entity = new BackgroundTasksEntity();
            AddParameter(entity, ParamTaskId, finished.TaskId);
            AddParameter(entity, ParamUserId, task.UserId.ToString(CultureInfo.InvariantCulture));
            AddParameter(entity, ParamEffectiveUserId, task.EffectiveUserId.ToString(CultureInfo.InvariantCulture));
            AddParameter(entity, "AuditLogId", id.ToString(CultureInfo.InvariantCulture));
            if (task.NotifyOnComplete)
                AddParameter(entity, "NotifyOnComplete", bool.TrueString);
            AddParameter(entity, ParamTask, JsonSerializer.Serialize(finished), typeof(BackgroundTask).FullName);
            db.BackgroundTasks.Add(entity);
            db.SaveChanges();
        }

        private static void AddParameter(BackgroundTasksEntity task, string name, string value, string typeName = "System.String")
        {
            task.BackgroundTaskParameters.Add(new BackgroundTaskParametersEntity { Name = name, SerializerValue = value, TypeName = typeName, Task = task });
        }

        /// <summary>
        /// Writes one AuditLog row (its execution log as the XML that the audit log pages parse, stored as UTF-8
        /// bytes), registers its source and task for the filter lists and passes it on to syslog when that is on.
        /// </summary>
        private long WriteAuditRecord(string source, string taskName, string itemName, DateTimeOffset start, DateTimeOffset finish,
            int severity, List<KeyValuePair<string, string>> parameters, IEnumerable<BackgroundTaskLogRecord> records,
            int? userId = null, string? userName = null, int packageId = 0)
        {
            source = Truncate(string.IsNullOrEmpty(source) ? nameof(AuditLogSource.Default) : source, 50);
            taskName = Truncate(taskName ?? string.Empty, 100);
            var entity = new AuditLogEntity
            {
                UserId = userId ?? _security.UserId,
                Username = Truncate(userName ?? ResolveUserName(), 50),
                PackageId = packageId,
                SeverityId = severity,
                StartDate = start,
                FinishDate = finish,
                SourceName = source,
                TaskName = taskName,
                ItemName = Truncate(itemName ?? string.Empty, 100),
                ExecutionLog = Encoding.UTF8.GetBytes(ExecutionLogXml(parameters, records))
            };

            using var db = _dbFactory.Create();
            db.AuditLog.Add(entity);
            if (!db.AuditLogSources.Any(s => s.SourceName == source))
                db.AuditLogSources.Add(new AuditLogSourcesEntity { SourceName = source });
            if (!db.AuditLogTasks.Any(t => t.SourceName == source && t.TaskName == taskName))
                db.AuditLogTasks.Add(new AuditLogTasksEntity { SourceName = source, TaskName = taskName });
            try
            {
                db.SaveChanges();
            }
            catch (DbUpdateException)
            {
                // Another scope registered the same source or task meanwhile: the record itself still goes in.
                db.ChangeTracker.Clear();
                entity.Id = 0;
                db.AuditLog.Add(entity);
                db.SaveChanges();
            }

            SendToSyslog(db, entity);
            return entity.Id;
        }

        internal static string ExecutionLogXml(IEnumerable<KeyValuePair<string, string>> parameters, IEnumerable<BackgroundTaskLogRecord> records)
        {
            var log = new XElement("log",
                new XElement("parameters", parameters.Select(p => new XElement("parameter", new XAttribute("name", p.Key), p.Value ?? string.Empty))),
                new XElement("records", records.Select(r => new XElement("record",
                    new XAttribute("severity", r.Severity),
                    new XAttribute("date", r.Date.ToString("o", CultureInfo.InvariantCulture)),
                    new XAttribute("ident", r.TextIdent),
                    new XElement("text", r.Text ?? string.Empty),
                    r.TextParameters is { Length: > 0 } ? new XElement("textParameters", r.TextParameters.Select(v => new XElement("value", v ?? string.Empty))) : null,
                    string.IsNullOrEmpty(r.ExceptionStackTrace) ? null : new XElement("stackTrace", r.ExceptionStackTrace)))));
            return log.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The callers pass "Name=value; Name=value"; a text without that shape stays one parameter.</summary>
        private static List<KeyValuePair<string, string>> ParseParameters(string parameters)
        {
            if (string.IsNullOrWhiteSpace(parameters))
                return [];
            var parts = parameters.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (parts.All(p => p.IndexOf('=') > 0))
                return parts.Select(p => new KeyValuePair<string, string>(p[..p.IndexOf('=')].Trim(), p[(p.IndexOf('=') + 1)..].Trim())).ToList();
            return [new KeyValuePair<string, string>("Parameters", parameters)];
        }

        private void SendToSyslog(EnterpriseServerContext db, AuditLogEntity entity)
        {
            try
            {
                var sender = Syslog.GetOrAdd(Database, _ => CreateSyslogSender());
                sender?.Send(entity.SeverityId, entity.SourceName, entity.TaskName,
                    $"user={entity.Username} item={entity.ItemName} id={entity.Id}");
            }
            catch (Exception)
            {
                // A syslog server that is down must not fail the audited action; the record is in the database.
            }
        }

        private SyslogSender? CreateSyslogSender()
        {
            var system = _services.GetService<System.ISystemController>();
            var settings = system?.GetSystemSettings(SystemSettings.SyslogSettings);
            if (settings == null || !bool.TryParse(settings[SystemSettings.SyslogEnable], out var enabled) || !enabled)
                return null;
            var host = settings[SystemSettings.SyslogHost];
            if (string.IsNullOrWhiteSpace(host))
                return null;
            bool.TryParse(settings[SystemSettings.SyslogTlsIgnoreCertErrors], out var ignoreCertErrors);
            return new SyslogSender(host, settings[SystemSettings.SyslogProtocol] ?? "Tls", settings[SystemSettings.SyslogFormat] ?? "Rfc5424", ignoreCertErrors);
        }

        private string ResolveUserName()
        {
            if (!string.IsNullOrEmpty(_security.UserName) || !_security.IsAuthenticated)
                return _security.UserName ?? string.Empty;
            return _db.Users.AsNoTracking().Where(u => u.UserID == _security.UserId).Select(u => u.Username).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>The user and every account under it, when the signed-in user may reach that user.</summary>
        private HashSet<int> UserTree(int userId)
        {
            _security.CheckUserAccess(_db, userId);
            return Log.AuditLogController.UserTree(_db, userId);
        }

        private IEnumerable<RunningTask> Visible(IEnumerable<RunningTask> tasks)
        {
            if (_security.IsAdministrator)
                return tasks;
            if (!_security.IsAuthenticated)
                return [];
            var users = UserTree(_security.EffectiveUserId);
            return tasks.Where(t => users.Contains(t.EffectiveUserId) || users.Contains(t.UserId));
        }

        private RunningTask? FindRunning(string taskId)
        {
            if (string.IsNullOrEmpty(taskId) || !Running.TryGetValue(taskId, out var task) || task.Database != Database)
                return null;
            _security.CheckUserAccess(_db, task.EffectiveUserId);
            return task;
        }

        /// <summary>A running task, else a finished one from BackgroundTasks.</summary>
        private BackgroundTask? FindTask(string taskId)
        {
            var running = FindRunning(taskId);
            if (running != null)
                return running.Snapshot(true);
            if (string.IsNullOrEmpty(taskId))
                return null;

            var id = _db.BackgroundTaskParameters.AsNoTracking().Where(p => p.Name == ParamTaskId && p.SerializerValue == taskId)
                .Select(p => (int?)p.TaskID).FirstOrDefault();
            if (id == null)
                return null;
            var values = _db.BackgroundTaskParameters.AsNoTracking().Where(p => p.TaskID == id && (p.Name == ParamTask || p.Name == ParamEffectiveUserId))
                .ToDictionary(p => p.Name, p => p.SerializerValue);
            values.TryGetValue(ParamEffectiveUserId, out var owner);
            int.TryParse(owner, out var ownerId);
            _security.CheckUserAccess(_db, ownerId);
            return values.TryGetValue(ParamTask, out var json) ? Deserialize(json) : null;
        }

        private static BackgroundTask? Deserialize(string json)
        {
            try
            {
                var task = JsonSerializer.Deserialize<BackgroundTask>(json);
                if (task != null)
                    task.Log ??= new List<BackgroundTaskLogRecord>();
                return task;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static BackgroundTask Copy(BackgroundTask task, Func<BackgroundTaskLogRecord, bool>? filter) => new()
        {
            TaskId = task.TaskId,
            ScheduleId = task.ScheduleId,
            Source = task.Source,
            TaskName = task.TaskName,
            ItemName = task.ItemName,
            StartDate = task.StartDate,
            IndicatorCurrent = task.IndicatorCurrent,
            IndicatorMaximum = task.IndicatorMaximum,
            Status = task.Status,
            Completed = task.Completed,
            Severity = task.Severity,
            PauseAble = task.PauseAble,
            Log = (filter == null ? task.Log ?? [] : (task.Log ?? []).Where(filter)).ToList()
        };

        private static BackgroundTaskTinyView Tiny(BackgroundTask task, IEnumerable<BackgroundTaskLogRecord> records) => new()
        {
            TaskId = task.TaskId,
            ScheduleId = task.ScheduleId,
            Source = task.Source,
            TaskName = task.TaskName,
            ItemName = task.ItemName,
            StartDate = task.StartDate,
            IndicatorCurrent = task.IndicatorCurrent,
            IndicatorMaximum = task.IndicatorMaximum,
            Status = task.Status,
            Completed = task.Completed,
            Severity = task.Severity,
            PauseAble = task.PauseAble,
            Log = records.Select(r => new BackgroundTaskLogTinyView { LogId = r.LogId, Date = r.Date, Text = r.Text, Severity = r.Severity }).ToList()
        };

        private static IEnumerable<BackgroundTaskLogRecord> BySeverity(IEnumerable<BackgroundTaskLogRecord> records, int[] severityList) =>
            severityList is { Length: > 0 } ? records.Where(r => severityList.Contains(r.Severity)) : records;

        private static int PageSize(int pageSize) => pageSize > 0 ? pageSize : LogPageSize;

        private static Regex? WildcardRegex(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter) || filter is "*" or "%")
                return null;
            var pattern = "^" + Regex.Escape(filter.Trim()).Replace("\\*", ".*").Replace("%", ".*").Replace("\\?", ".") + "$";
            return new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        private static string Truncate(string value, int length) => value.Length <= length ? value : value[..length];

        private sealed class RunningTask
        {
            private readonly object _lock = new();
            private int _lastLogId;

            public RunningTask(string database, int userId, int effectiveUserId, string userName)
            {
                Database = database;
                UserId = userId;
                EffectiveUserId = effectiveUserId;
                UserName = userName;
            }

            public string Database { get; }
            public int UserId { get; }
            public int EffectiveUserId { get; }
            public string UserName { get; }
            public BackgroundTask Task { get; } = new();
            public DateTimeOffset Started { get; init; }
            public int PackageId { get; init; }
            public bool NotifyOnComplete { get; set; }

            public void Add(AuditLogSeverity severity, string? text, string? stackTrace)
            {
                lock (_lock)
                {
                    Task.Log.Add(new BackgroundTaskLogRecord
                    {
                        LogId = ++_lastLogId,
                        Date = DateTime.UtcNow,
                        Severity = (int)severity,
                        Text = text ?? string.Empty,
                        ExceptionStackTrace = stackTrace
                    });
                    Task.Severity = Math.Max(Task.Severity, (int)severity);
                }
            }

            public BackgroundTask Snapshot(bool withLog)
            {
                lock (_lock)
                {
                    var copy = Copy(Task, null);
                    if (!withLog)
                        copy.Log = new List<BackgroundTaskLogRecord>();
                    return copy;
                }
            }
        }

        /// <summary>
        /// Sends audit records to the syslog server that the system settings name: "host" or "host:port", over
        /// UDP, TCP or TLS (octet-counted frames), in RFC 5424 or RFC 3164 form, facility "log audit".
        /// </summary>
        private sealed class SyslogSender
        {
            private const int Facility = 13;
            private readonly string _host;
            private readonly int _port;
            private readonly string _protocol;
            private readonly bool _rfc3164;
            private readonly bool _ignoreCertErrors;

            public SyslogSender(string host, string protocol, string format, bool ignoreCertErrors)
            {
                if (string.IsNullOrWhiteSpace(host))
                    throw new ArgumentException("No syslog host.", nameof(host));
                _protocol = (protocol ?? "Tls").Trim().ToUpperInvariant();
                _rfc3164 = string.Equals(format?.Trim(), "Rfc3164", StringComparison.OrdinalIgnoreCase);
                _ignoreCertErrors = ignoreCertErrors;
                host = host.Trim();
                var colon = host.LastIndexOf(':');
                if (colon > 0 && !host.EndsWith(']') && host.IndexOf(':') == colon && int.TryParse(host[(colon + 1)..], out var port))
                {
                    _host = host[..colon];
                    _port = port;
                }
                else
                {
                    _host = host.Trim('[', ']');
                    _port = _protocol == "TLS" ? 6514 : 514;
                }
            }

            public void Send(int severity, string source, string taskName, string text)
            {
                var level = severity switch { 0 => 6, 1 or 4 => 4, _ => 3 };
                var pri = Facility * 8 + level;
                var machine = Environment.MachineName;
                var message = _rfc3164
                    ? $"<{pri}>{DateTime.Now.ToString("MMM d HH:mm:ss", CultureInfo.InvariantCulture)} {machine} TalleRex: {source} {taskName} {text}"
                    : $"<{pri}>1 {DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture)} {machine} TalleRex - {Token(taskName)} - {source} {taskName} {text}";
                var payload = Encoding.UTF8.GetBytes(message);

                if (_protocol == "UDP")
                {
                    using var udp = new global::System.Net.Sockets.UdpClient();
                    udp.Send(payload, payload.Length, _host, _port);
                    return;
                }

                using var tcp = new global::System.Net.Sockets.TcpClient();
                if (!tcp.ConnectAsync(_host, _port).Wait(TimeSpan.FromSeconds(10)))
                    throw new TimeoutException($"The syslog server {_host}:{_port} did not answer.");
                global::System.IO.Stream stream = tcp.GetStream();
                if (_protocol == "TLS")
                {
                    var ssl = new global::System.Net.Security.SslStream(stream, false,
                        (_, _, _, errors) => _ignoreCertErrors || errors == global::System.Net.Security.SslPolicyErrors.None);
                    ssl.AuthenticateAsClient(_host);
                    stream = ssl;
                }
                using (stream)
                {
                    var frame = Encoding.ASCII.GetBytes(payload.Length.ToString(CultureInfo.InvariantCulture) + " ");
                    stream.Write(frame);
                    stream.Write(payload);
                    stream.Flush();
                }
            }

            private static string Token(string value)
            {
                var token = new string((value ?? string.Empty).Where(c => c > 32 && c < 127).Take(32).ToArray());
                return token.Length == 0 ? "-" : token;
            }
        }

        private sealed class TaskCompletion : IDisposable
        {
            private readonly TaskManager _manager;
            private readonly RunningTask _task;
            private int _disposed;

            public TaskCompletion(TaskManager manager, RunningTask task)
            {
                _manager = manager;
                _task = task;
            }

            public void Dispose()
            {
                if (Interlocked.Exchange(ref _disposed, 1) == 0)
                    _manager.Complete(_task);
            }
        }
    }
}
