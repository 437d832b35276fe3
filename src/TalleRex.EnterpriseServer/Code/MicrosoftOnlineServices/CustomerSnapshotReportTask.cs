using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_CUSTOMER_SNAPSHOT_REPORT (its panel, and the organization general settings' customer
/// snapshot section, which schedules it monthly on DAY_OF_MONTH or once to send now): the Secure Score and identity
/// score of each Microsoft 365 organization of the space (ORGANIZATION_ID, empty for all), against comparable
/// tenants, with last month's history (<see cref="IMicrosoftOnlineServicesController.GetCustomerSnapshotReportData"/>),
/// mailed to RECIPIENTS (else the schedule's notification groups) with the mail template CustomerSnapshotDefaultTemplate.
/// An organization whose scores can't be read is a warning and the others are still reported.
/// </summary>
public class CustomerSnapshotReportTask : Scheduler.IScheduleTaskWork
{
    private readonly IMicrosoftOnlineServicesController _online;
    private readonly IOrganizationController _orgs;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public CustomerSnapshotReportTask(IMicrosoftOnlineServicesController online, IOrganizationController orgs, ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _orgs = orgs;
        _system = system;
        _users = users;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        static string Score(TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport.SecureScoreInfo? s) =>
            s == null ? "n/a" : $"{s.Score.ToString("0.#", CultureInfo.InvariantCulture)} of {s.MaxScore.ToString("0.#", CultureInfo.InvariantCulture)}";
        var items = new List<string>();
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, schedule.Text(ScheduleTaskParamters.CustomerSnapshotReportTask.OrganizationID), true))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var r = _online.GetCustomerSnapshotReportData(org.Id);
                var first = r?.HistoryScores?.OrderBy(h => h.DateCreated).FirstOrDefault();
                items.Add($"{org.Name}: Secure Score {Score(r?.SecureScore)} (comparable tenants {r?.ComparisonScore.ToString("0.#", CultureInfo.InvariantCulture)}), " +
                    $"identity score {Score(r?.IdentityScore)} (comparable tenants {r?.IdentityComparisonScore.ToString("0.#", CultureInfo.InvariantCulture)})" +
                    (first == null ? "" : $", {Score(first)} on {first.DateCreated:yyyy-MM-dd}"));
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The snapshot of {org.Name} was not read: {ex.Message}", $"ItemId: {org.Id}");
            }
        }
        foreach (var item in items)
            _tasks.Write(item);
        if (items.Count > 0)
            ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Text(ScheduleTaskParamters.CustomerSnapshotReportTask.Recipients),
                "CustomerSnapshotDefaultTemplate", "Customer snapshot report", ReportLetter.List(items, "The security snapshot of your Microsoft 365 tenant:"));
        return Task.CompletedTask;
    }
}
