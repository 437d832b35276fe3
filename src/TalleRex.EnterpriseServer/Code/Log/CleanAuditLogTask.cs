using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Log;

/// <summary>
/// The work of the audit log's four cleaning kinds: the records older than NUMBER_OF_DAYS go from the audit log
/// (SCHEDULE_TASK_CLEAN_AUDIT_LOG) or from its archive (SCHEDULE_TASK_CLEAN_AUDIT_LOG_ARCHIVE); the advanced kinds
/// take only the severities that their panel includes and its source, task and item name ("" is any, "__BLANK" a
/// record without item name), as the audit log pages' clear does. Each kind's TaskType names this class.
/// </summary>
public class CleanAuditLogTask : Scheduler.IScheduleTaskWork
{
    public const string LogTaskId = "SCHEDULE_TASK_CLEAN_AUDIT_LOG";
    public const string LogAdvancedTaskId = "SCHEDULE_TASK_CLEAN_AUDIT_LOG_ADVANCED";
    public const string ArchiveTaskId = "SCHEDULE_TASK_CLEAN_AUDIT_LOG_ARCHIVE";
    public const string ArchiveAdvancedTaskId = "SCHEDULE_TASK_CLEAN_AUDIT_LOG_ARCHIVE_ADVANCED";
    public static readonly string[] Parameters = ["NUMBER_OF_DAYS:Integer"];
    public static readonly string[] AdvancedParameters =
        ["INCLUDE_INFORMATION:Boolean", "INCLUDE_WARNING:Boolean", "INCLUDE_ERROR:Boolean", "NUMBER_OF_DAYS:Integer", "SOURCE_NAME", "TASK_NAME", "ITEM_NAME"];

    private readonly IAuditLogController _log;
    private readonly IAuditLogArchiveController _archive;
    private readonly ITaskManager _tasks;

    public CleanAuditLogTask(IAuditLogController log, IAuditLogArchiveController archive, ITaskManager tasks)
    {
        _log = log;
        _archive = archive;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var advanced = schedule.TaskId is LogAdvancedTaskId or ArchiveAdvancedTaskId;
        var days = int.TryParse(schedule.Value("NUMBER_OF_DAYS"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        var (information, warning, error) = advanced ? (schedule.Flag("INCLUDE_INFORMATION"), schedule.Flag("INCLUDE_WARNING"), schedule.Flag("INCLUDE_ERROR")) : (true, true, true);
        var (source, task, item) = advanced ? (schedule.Value("SOURCE_NAME"), schedule.Value("TASK_NAME"), schedule.Value("ITEM_NAME")) : ("", "", "");
        if (!information && !warning && !error)
        {
            _tasks.WriteWarning(Scheduler.Source, schedule.TaskId, schedule.ScheduleName, "No severity is included: nothing was deleted.", null);
            return Task.CompletedTask;
        }

        var before = DateTimeOffset.Now.AddDays(-days);
        int deleted;
        if (schedule.TaskId is ArchiveTaskId or ArchiveAdvancedTaskId)
        {
            // The archive's clear takes one severity (or all); warnings include slow calls and errors exceptions, as its list shows them.
            var severities = new List<int>();
            if (information)
                severities.Add((int)AuditLogSeverity.Information);
            if (warning)
                severities.AddRange([(int)AuditLogSeverity.Warning, (int)AuditLogSeverity.SlowCall]);
            if (error)
                severities.AddRange([(int)AuditLogSeverity.Error, (int)AuditLogSeverity.Exception]);
            if (information && warning && error)
                severities = [-1];
            deleted = severities.Sum(severity => _archive.DeleteAuditLogRecords(0, 0, item, DateTime.MinValue, before.LocalDateTime, severity, source, task));
        }
        else
        {
            deleted = _log.DeleteAuditLogRecordsForUser(new AuditLogUserClearFilter
            {
                EndDate = before, IsInformation = information, IsWarning = warning, IsError = error, SourceName = source, TaskName = task, ItemName = item,
            });
        }
        _tasks.Write($"{deleted} record(s) started before {before:yyyy-MM-dd HH:mm} deleted.");
        return Task.CompletedTask;
    }
}
