using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Scheduling
{
    /// <summary>
    /// The scheduler of the Enterprise Server layer, one per scope (<c>AddEsClient</c>): it keeps the schedules, works
    /// out when each runs next, and runs a schedule's task through <see cref="ITaskManager"/> in a scope of its own,
    /// signed in as the space's owner, so that the run shows on the task pages. <see cref="SchedulerHostedService"/>
    /// asks it for the due schedules while a portal server runs.
    /// </summary>
    public class Scheduler
    {
        /// <summary>
        /// The work of a task kind: the class that a task kind's TaskType names, built in the run's scope (its
        /// constructor takes the Enterprise Server services), runs with the schedule and its parameters.
        /// </summary>
        public interface IScheduleTaskWork
        {
            Task DoWork(ScheduleInfo schedule, CancellationToken cancellation);
        }

        internal const string Source = "SCHEDULER";
        internal const string RemoveAfterExecution = "REMOVE_SCHEDULE_AFTER_EXECUTION";

        private static readonly ConcurrentDictionary<string, RunEntry> Running = new();

        /// <summary>The schedule types by the numbers that the portal's ScheduleTypeUi gives them.</summary>
        private static readonly Dictionary<int, string> TypeNames = new()
        {
            [1] = "OneTime", [2] = "Interval", [4] = "Daily", [8] = "Weekly", [16] = "Monthly", [32] = "NotDefined",
            [64] = "Once", [128] = "Hourly", [256] = "ManualExecution", [512] = "Weekdays", [1024] = "EveryWorkday",
            [2048] = "Minute30", [4096] = "Month3", [8192] = "Month6", [16384] = "Year1"
        };

        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;
        private readonly TaskManager _tasks;
        private readonly IServiceProvider _services;

        public Scheduler(EnterpriseServerContext db, SecurityContext security, TaskManager tasks, IServiceProvider services)
        {
            _db = db;
            _security = security;
            _tasks = tasks;
            _services = services;
        }

        /// <summary>
        /// The first run after <paramref name="after"/>, at the schedule's time of day in the offset that its start time
        /// was saved with; null for a schedule that runs only when started (manual, or a one-time run that has run).
        /// </summary>
        public static DateTimeOffset? GetNextRun(ScheduleInfo schedule, DateTimeOffset after)
        {
            var offset = schedule.StartTime.Offset;
            var local = after.ToOffset(offset);
            var time = schedule.StartTime.TimeOfDay;
            DateTimeOffset At(DateTime date) => new(date.Date + time, offset);

            DateTimeOffset? NextDay(Func<DateTime, bool> runsOn)
            {
                for (var day = 0; day <= 7; day++)
                {
                    var date = local.Date.AddDays(day);
                    if (runsOn(date) && At(date) > local)
                        return At(date);
                }
                return null;
            }

            DateTimeOffset NextMonthDay(int months)
            {
                var month = new DateTime(local.Year, local.Month, 1);
                for (var step = 0; ; step += months)
                {
                    var candidate = month.AddMonths(step);
                    var day = Math.Clamp(schedule.MonthDay, 1, DateTime.DaysInMonth(candidate.Year, candidate.Month));
                    var run = At(candidate.AddDays(day - 1));
                    if (run > local)
                        return run;
                }
            }

            switch (TypeName(schedule).ToLowerInvariant())
            {
                case "onetime":
                case "once":
                case "runonce":
                    return schedule.LastRun == null ? schedule.StartTime : null;
                case "interval":
                case "intervalfromto":
                    return schedule.Interval > 0 ? IntoWindow(schedule, local.AddSeconds(schedule.Interval)) : null;
                case "minute30":
                    return local.AddMinutes(30);
                case "hourly":
                    var hour = new DateTimeOffset(local.Year, local.Month, local.Day, local.Hour, schedule.StartTime.Minute, 0, offset);
                    return hour > local ? hour : hour.AddHours(1);
                case "daily":
                case "everyday":
                    return NextDay(_ => true);
                case "weekdays":
                case "everyworkday":
                    return NextDay(d => d.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday));
                case "weekly":
                case "specificdays":
                    var days = schedule.WeekDays == ScheduleWeekDays.None ? DayFlag(schedule.StartTime.DayOfWeek) : schedule.WeekDays;
                    return NextDay(d => (days & DayFlag(d.DayOfWeek)) != 0);
                case "monthly":
                case "everymonth":
                    return NextMonthDay(1);
                case "month3":
                    return NextMonthDay(3);
                case "month6":
                    return NextMonthDay(6);
                case "year1":
                    return NextMonthDay(12);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Starts every enabled schedule whose next run has come, when this process holds the scheduler lease (so that
        /// two portal servers on one database don't both run it); returns how many were started.
        /// </summary>
        public int RunDueSchedules(DateTimeOffset now, TimeSpan lease)
        {
            if (!TakeLease(now, lease))
                return 0;

            // Compared in memory: SQLite does not compare DateTimeOffset columns.
            var due = _db.Schedule.AsNoTracking().Where(s => s.Enabled && s.NextRun != null)
                .Select(s => new { s.ScheduleID, s.PackageID, s.NextRun }).ToList()
                .Where(s => s.NextRun <= now);
            var started = 0;
            foreach (var row in due)
            {
                if (IsRunning(row.ScheduleID))
                    continue;
                var ownerId = OwnerOf(_db, row.PackageID);
                if (ownerId == null)
                    continue;
                if (Launch(_services.GetRequiredService<IServiceScopeFactory>(), row.ScheduleID, ownerId.Value))
                    started++;
            }
            return started;
        }

        /// <summary>
        /// Runs the schedule now in this scope (the caller signed it in as the space's owner) as a task of the task
        /// pages, then records its result and next run.
        /// </summary>
        public async Task Run(int scheduleId, CancellationToken cancellation)
        {
            var schedule = Load(_db, [scheduleId]).FirstOrDefault();
            if (schedule == null)
                return;

            var started = DateTimeOffset.Now;
            string? taskId = null;
            using (_tasks.StartScheduledTask(Source, schedule.TaskId, schedule.ScheduleName, scheduleId, schedule.PackageId, out taskId))
            {
                if (Running.TryGetValue(Key(_db, scheduleId), out var entry))
                    entry.TaskId = taskId;

                var taskType = _db.ScheduleTasks.AsNoTracking().Where(t => t.TaskID == schedule.TaskId).Select(t => t.TaskType).FirstOrDefault();
                var workType = string.IsNullOrEmpty(taskType) ? null : FindType(taskType);
                if (workType == null || !typeof(IScheduleTaskWork).IsAssignableFrom(workType))
                {
                    var message = $"The task {schedule.TaskId} has no runner in this Enterprise Server{(string.IsNullOrEmpty(taskType) ? "" : $" ({taskType})")}: nothing was done.";
                    _tasks.WriteError(new NotSupportedException(message), message);
                }
                else
                {
                    using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellation);
                    // A limit beyond what a timer holds (the portal's one-time schedules give int.MaxValue seconds) is none.
                    if (schedule.MaxExecutionTime is > 0 and <= 4_294_967)
                        timeout.CancelAfter(TimeSpan.FromSeconds(schedule.MaxExecutionTime));
                    try
                    {
                        _tasks.Write($"Started by schedule {schedule.ScheduleName} ({schedule.ScheduleId}).");
                        var work = (IScheduleTaskWork)ActivatorUtilities.CreateInstance(_services, workType);
                        await work.DoWork(schedule, timeout.Token);
                    }
                    catch (OperationCanceledException ex)
                    {
                        _tasks.WriteError(ex, cancellation.IsCancellationRequested ? "The run was stopped." : "The run took longer than its maximum execution time.");
                    }
                    catch (Exception ex)
                    {
                        _tasks.WriteError(ex, ex.Message);
                    }
                }
            }

            RecordRun(schedule, started, taskId);
        }

        /// <summary>
        /// Marks the schedule running and runs it on a thread of its own in a new scope signed in as its space's owner;
        /// false when it is running already.
        /// </summary>
        internal static bool Launch(IServiceScopeFactory scopes, int scheduleId, int ownerId)
        {
            string key;
            string? ownerName;
            UserRole role;
            using (var scope = scopes.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
                key = Key(db, scheduleId);
                var owner = db.Users.AsNoTracking().Where(u => u.UserID == ownerId).Select(u => new { u.Username, u.RoleID }).FirstOrDefault();
                ownerName = owner?.Username;
                role = owner != null && Enum.IsDefined(typeof(UserRole), owner.RoleID) ? (UserRole)owner.RoleID : UserRole.User;
            }

            var entry = new RunEntry();
            if (!Running.TryAdd(key, entry))
                return false;

            _ = Task.Run(async () =>
            {
                try
                {
                    using var scope = scopes.CreateScope();
                    scope.ServiceProvider.GetRequiredService<SecurityContext>().SetUser(ownerId, ownerId, role, false, ownerName);
                    await scope.ServiceProvider.GetRequiredService<Scheduler>().Run(scheduleId, entry.Cancellation.Token);
                }
                catch (Exception)
                {
                    // A run that failed outside its task (its scope or database gone) leaves the schedule as it was.
                }
                finally
                {
                    Running.TryRemove(key, out _);
                    entry.Cancellation.Dispose();
                }
            });
            return true;
        }

        internal bool IsRunning(int scheduleId) => Running.ContainsKey(Key(_db, scheduleId));

        internal static ScheduleStatus StatusOf(EnterpriseServerContext db, int scheduleId) =>
            !Running.TryGetValue(Key(db, scheduleId), out var entry) ? ScheduleStatus.Idle
                : entry.Stopping ? ScheduleStatus.Stopping : ScheduleStatus.Running;

        /// <summary>Asks a running schedule's task to stop; false when it isn't running.</summary>
        internal static bool Stop(EnterpriseServerContext db, ITaskManager tasks, int scheduleId)
        {
            if (!Running.TryGetValue(Key(db, scheduleId), out var entry))
                return false;
            entry.Stopping = true;
            if (!string.IsNullOrEmpty(entry.TaskId))
                tasks.StopTask(entry.TaskId);
            try
            {
                entry.Cancellation.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // The run ended meanwhile.
            }
            return true;
        }

        /// <summary>The schedule type's name, also where the portal sent its number (ScheduleTypeUi) in place of it.</summary>
        internal static string TypeName(ScheduleInfo schedule)
        {
            var id = schedule.ScheduleTypeId?.Trim();
            if (string.IsNullOrEmpty(id))
                return schedule.ScheduleType.ToString();
            return int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                ? TypeNames.GetValueOrDefault(number, "NotDefined") : id;
        }

        /// <summary>The schedules of the given ids, with their parameters and notification groups.</summary>
        internal static List<ScheduleInfo> Load(EnterpriseServerContext db, ICollection<int> scheduleIds)
        {
            var schedules = db.Schedule.AsNoTracking().Where(s => scheduleIds.Contains(s.ScheduleID)).ToList();
            var parameters = db.ScheduleParameters.AsNoTracking().Where(p => scheduleIds.Contains(p.ScheduleID)).ToList()
                .ToLookup(p => p.ScheduleID);
            var groups = db.Schedule.AsNoTracking().Where(s => scheduleIds.Contains(s.ScheduleID))
                .Select(s => new { s.ScheduleID, Groups = s.NotificationGroup.Select(g => new { g.Id, g.Name }).ToList() })
                .ToDictionary(s => s.ScheduleID, s => s.Groups);
            var result = new List<ScheduleInfo>();
            foreach (var schedule in schedules)
            {
                var info = Fields.Read(schedule);
                info.Parameters = parameters[schedule.ScheduleID]
                    .Select(r => new ScheduleTaskParameterInfo { TaskId = schedule.TaskID, ParameterId = r.ParameterID, ParameterValue = r.ParameterValue, DataTypeId = nameof(ScheduleTaskParameterType.String) })
                    .ToArray();
                var linked = groups.GetValueOrDefault(schedule.ScheduleID) ?? [];
                info.NotificationGroupIds = linked.Select(g => g.Id).ToArray();
                info.NotificationGroups = string.Join(", ", linked.Select(g => g.Name));
                result.Add(info);
            }
            return result;
        }

        /// <summary>The ids of the schedules of the given spaces.</summary>
        internal static List<int> IdsOfPackages(EnterpriseServerContext db, IEnumerable<int> packageIds)
        {
            var ids = packageIds.ToList();
            return db.Schedule.AsNoTracking().Where(s => ids.Contains(s.PackageID)).Select(s => s.ScheduleID).ToList();
        }

        /// <summary>Writes the schedule (a new one when its id is 0), and its parameters when asked to; returns its id.</summary>
        internal static int Save(EnterpriseServerContext db, ScheduleInfo schedule, bool replaceParameters)
        {
            ScheduleEntity entity;
            if (schedule.ScheduleId > 0)
            {
                entity = db.Schedule.Include(s => s.ScheduleParameters).First(s => s.ScheduleID == schedule.ScheduleId);
            }
            else
            {
                entity = new ScheduleEntity();
                db.Schedule.Add(entity);
            }

            Fields.Write(schedule, entity);
            if (replaceParameters)
            {
                foreach (var row in entity.ScheduleParameters.ToList())
                {
                    entity.ScheduleParameters.Remove(row);
                    db.ScheduleParameters.Remove(row);
                }
                foreach (var parameter in (schedule.Parameters ?? []).Where(p => !string.IsNullOrWhiteSpace(p.ParameterId)).GroupBy(p => p.ParameterId.Trim()))
                    entity.ScheduleParameters.Add(new ScheduleParametersEntity { ParameterID = parameter.Key, ParameterValue = parameter.Last().ParameterValue ?? string.Empty, Schedule = entity });
            }
            db.SaveChanges();
            return entity.ScheduleID;
        }

        /// <summary>The owner of the space, or null when there is no such space.</summary>
        internal static int? OwnerOf(EnterpriseServerContext db, int packageId) =>
            db.Packages.AsNoTracking().Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault();

        /// <summary>The run's result, the audit record that holds its log, and the next run; a self-removing one-time schedule goes.</summary>
        private void RecordRun(ScheduleInfo schedule, DateTimeOffset started, string? taskId)
        {
            var finished = string.IsNullOrEmpty(taskId) ? null : _tasks.GetTask(taskId);
            var severity = finished?.Severity ?? (int)AuditLogSeverity.Information;
            long auditLogId = 0;
            if (!string.IsNullOrEmpty(taskId))
            {
                var backgroundTask = _db.BackgroundTaskParameters.AsNoTracking()
                    .Where(p => p.Name == TaskManager.ParamTaskId && p.SerializerValue == taskId).Select(p => (int?)p.TaskID).FirstOrDefault();
                var audit = backgroundTask == null ? null : _db.BackgroundTaskParameters.AsNoTracking()
                    .Where(p => p.TaskID == backgroundTask && p.Name == "AuditLogId").Select(p => p.SerializerValue).FirstOrDefault();
                long.TryParse(audit, NumberStyles.Integer, CultureInfo.InvariantCulture, out auditLogId);
            }

            if (bool.TryParse(schedule.Parameters?.FirstOrDefault(p => p.ParameterId == RemoveAfterExecution)?.ParameterValue, out var remove) && remove)
            {
                Delete(_db, schedule.ScheduleId);
                return;
            }

            // Only the run's columns: the schedule may have been edited while it ran.
            var entity = _db.Schedule.FirstOrDefault(s => s.ScheduleID == schedule.ScheduleId);
            if (entity == null)
                return;
            entity.LastRun = started;
            entity.LastFinish = DateTimeOffset.Now;
            entity.LastResult = Math.Min(severity, (int)AuditLogSeverity.Error);
            entity.LastResultID = auditLogId;
            entity.NextRun = GetNextRun(Fields.Read(entity), DateTimeOffset.Now);
            _db.SaveChanges();
        }

        internal static void Delete(EnterpriseServerContext db, int scheduleId)
        {
            var entity = db.Schedule.Include(s => s.ScheduleParameters).Include(s => s.NotificationGroup).FirstOrDefault(s => s.ScheduleID == scheduleId);
            if (entity == null)
                return;
            entity.NotificationGroup.Clear();
            db.ScheduleParameters.RemoveRange(entity.ScheduleParameters);
            db.Schedule.Remove(entity);
            db.SaveChanges();
        }

        /// <summary>
        /// Takes or keeps the master lease among the SchedulerInstances (one row per machine and application path);
        /// false while another instance holds an unexpired one.
        /// </summary>
        private bool TakeLease(DateTimeOffset now, TimeSpan lease)
        {
            var machine = Truncate(Environment.MachineName, 128);
            var path = Truncate(AppContext.BaseDirectory, 512);
            var instances = _db.SchedulerInstances.ToList();
            var self = instances.FirstOrDefault(i => i.MachineName == machine && i.ServicePath == path);
            if (self == null)
            {
                self = new SchedulerInstancesEntity { MachineName = machine, ServicePath = path };
                _db.SchedulerInstances.Add(self);
            }
            self.LastHeartbeat = now;
            var holder = instances.FirstOrDefault(i => i != self && i.IsMaster && i.MasterLeaseExpiry > now);
            if (holder == null)
            {
                foreach (var other in instances.Where(i => i != self))
                    other.IsMaster = false;
                self.IsMaster = true;
                self.MasterLeaseExpiry = now + lease + lease;
            }
            else
            {
                self.IsMaster = false;
            }
            _db.SaveChanges();
            return holder == null;
        }

        /// <summary>Moves an interval run into the schedule's daily from-to window when it has one.</summary>
        private static DateTimeOffset IntoWindow(ScheduleInfo schedule, DateTimeOffset run)
        {
            var from = schedule.FromTime.TimeOfDay;
            var to = schedule.ToTime.TimeOfDay;
            if (from >= to || (from == TimeSpan.Zero && to >= new TimeSpan(23, 59, 0)))
                return run;
            if (run.TimeOfDay < from)
                return new DateTimeOffset(run.Date + from, run.Offset);
            if (run.TimeOfDay > to)
                return new DateTimeOffset(run.Date.AddDays(1) + from, run.Offset);
            return run;
        }

        private static ScheduleWeekDays DayFlag(DayOfWeek day) => (ScheduleWeekDays)(1 << (((int)day + 6) % 7));

        private static Type? FindType(string name) =>
            Type.GetType(name, false) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);

        /// <summary>Runs of other databases (other hosts or tests in this process) are kept apart.</summary>
        private static string Key(EnterpriseServerContext db, int scheduleId) =>
            (db.Database.GetConnectionString() ?? string.Empty) + "|" + scheduleId.ToString(CultureInfo.InvariantCulture);

        private static string Truncate(string value, int length) => value.Length <= length ? value : value[..length];

        private sealed class RunEntry
        {
            public CancellationTokenSource Cancellation { get; } = new();
            public volatile string? TaskId;
            public volatile bool Stopping;
        }

        /// <summary>The schedule's own fields between its row and its model.</summary>
        private static class Fields
        {
            public static void Write(ScheduleInfo s, ScheduleEntity e)
            {
                e.TaskID = s.TaskId;
                e.PackageID = s.PackageId;
                e.ScheduleName = s.ScheduleName;
                e.Description = s.Description;
                e.ScheduleTypeID = TypeName(s);
                e.StartTime = s.StartTime;
                e.StartDate = s.StartDate;
                e.Interval = s.Interval;
                e.FromTime = s.FromTime;
                e.ToTime = s.ToTime;
                e.MonthDay = s.MonthDay;
                e.WeekDays = (int)s.WeekDays;
                e.Enabled = s.Enabled;
                e.PriorityID = string.IsNullOrEmpty(s.PriorityId) ? s.Priority.ToString() : s.PriorityId;
                e.MinimumRecordSeverityForSave = s.MinimumRecordSeverityForSave;
                e.MaxExecutionTime = s.MaxExecutionTime;
                e.HistoriesNumber = s.HistoriesNumber;
                e.NextRun = s.NextRun;
                e.LastRun = s.LastRun;
                e.LastResult = s.LastResult;
                e.LastResultID = s.LastResultId;
            }

            public static ScheduleInfo Read(ScheduleEntity e)
            {
                var info = new ScheduleInfo
                {
                    ScheduleId = e.ScheduleID, TaskId = e.TaskID, PackageId = e.PackageID, ScheduleName = e.ScheduleName, Name = e.ScheduleName,
                    Description = e.Description, ScheduleTypeId = e.ScheduleTypeID, ScheduleTypeName = e.ScheduleTypeID,
                    StartTime = e.StartTime, StartDate = e.StartDate, Interval = e.Interval, FromTime = e.FromTime, ToTime = e.ToTime,
                    MonthDay = e.MonthDay, WeekDays = (ScheduleWeekDays)e.WeekDays, Enabled = e.Enabled, PriorityId = e.PriorityID,
                    PriorityName = e.PriorityID, MinimumRecordSeverityForSave = e.MinimumRecordSeverityForSave,
                    MaxExecutionTime = e.MaxExecutionTime, ScheduleTimeout = e.MaxExecutionTime, HistoriesNumber = e.HistoriesNumber,
                    NextRun = e.NextRun, LastRun = e.LastRun, LastResult = e.LastResult, LastResultId = e.LastResultID
                };
                if (Enum.TryParse(e.PriorityID, true, out SchedulePriority priority))
                    info.Priority = priority;
                return info;
            }
        }
    }
}
