using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Log;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// The work of SCHEDULE_TASK_SCHEDULED_TASKS_REPORT: the schedules' runs of the last DAYS_BEFORE days that the audit
/// log keeps for the space's owner (of the space of ORGANIZATION_ID when one is chosen, else of all its customers),
/// with the severities that INCLUDE_ERRORS, INCLUDE_WARNINGS and INCLUDE_INFOS pick, in a letter to
/// EMAIL_ADDRESS_TO_NOTIFY (template ScheduledTasksReportDefaultTemplate).
/// </summary>
public class ScheduledTasksReportTask(IAuditLogController log, IOrganizationController organizations, ISystemController system, IUserController users,
    EnterpriseServerContext db, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SCHEDULED_TASKS_REPORT";
    public static readonly string[] Parameters =
        ["EMAIL_ADDRESS_TO_NOTIFY", "INCLUDE_ERRORS:Boolean", "INCLUDE_WARNINGS:Boolean", "INCLUDE_INFOS:Boolean", "ORGANIZATION_ID", "DAYS_BEFORE:Integer"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var days = int.TryParse(schedule.Value("DAYS_BEFORE"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        var packageId = 0;
        var organizationId = schedule.Value("ORGANIZATION_ID");
        if (!string.IsNullOrEmpty(organizationId))
        {
            var organization = organizations.GetOrganizationById(organizationId);
            if (organization == null)
            {
                tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, $"The organization {organizationId} does not exist: no report.", null);
                return;
            }
            packageId = organization.PackageId;
        }

        var since = DateTimeOffset.Now.Date.AddDays(-days);
        var runs = log.GetAuditLogRecordsPaged(new AuditLogTablePagedFilter
        {
            SourceName = Scheduler.Source, PackageId = packageId, StartDate = since, IsError = schedule.Flag("INCLUDE_ERRORS"),
            IsWarning = schedule.Flag("INCLUDE_WARNINGS"), IsInformation = schedule.Flag("INCLUDE_INFOS"),
        }).Records;
        tasks.Write($"{runs.Length} run(s) since {since:yyyy-MM-dd}.");
        var report = ReportLetter.Table(["Started", "Finished", "Result", "Schedule", "Task", "User"],
            runs.Select(r => new object?[] { r.StartDate.ToLocalTime().ToString("g", CultureInfo.InvariantCulture), r.FinishDate.ToLocalTime().ToString("g", CultureInfo.InvariantCulture), (AuditLogSeverity)r.SeverityId, r.ItemName, r.TaskName, r.Username }));
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "ScheduledTasksReportDefaultTemplate",
            $"Scheduled tasks report: {runs.Length} run(s) since {since:yyyy-MM-dd}", report,
            new Dictionary<string, string> { ["Days"] = days.ToString(CultureInfo.InvariantCulture), ["OrganizationId"] = organizationId });
    }
}
