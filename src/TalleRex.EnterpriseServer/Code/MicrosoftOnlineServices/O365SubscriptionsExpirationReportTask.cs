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
/// The work of SCHEDULE_TASK_O365SUBSCRIPTIONS_EXPIRATION_REPORT: the active Microsoft 365 subscriptions of the
/// organization (ITEM_ID, 0 for all customers) whose term ends within DAYS_BEFORE_EXPIRATION_NOTIFY days, of the
/// terms chosen in TERMS_AND_BILLINGS ("P1M/Monthly;P1Y/Annual", none for all; a subscription is matched by its term),
/// mailed to EMAIL_ADDRESS_TO_NOTIFY (else the schedule's notification groups); TEST_MODE marks the letter as a test.
/// An organization whose subscriptions can't be read is a warning and the others still run.
/// </summary>
public class O365SubscriptionsExpirationReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_O365SUBSCRIPTIONS_EXPIRATION_REPORT";
    public static readonly string[] Parameters = ["EMAIL_ADDRESS_TO_NOTIFY", "DAYS_BEFORE_EXPIRATION_NOTIFY:Integer=30", "ITEM_ID:Integer=0", "TEST_MODE:Boolean=false", "TERMS_AND_BILLINGS"];

    private readonly IOffice365LicensesController _licenses;
    private readonly IOrganizationController _orgs;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public O365SubscriptionsExpirationReportTask(IOffice365LicensesController licenses, IOrganizationController orgs, ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _licenses = licenses;
        _orgs = orgs;
        _system = system;
        _users = users;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var days = Math.Max(1, schedule.Number("DAYS_BEFORE_EXPIRATION_NOTIFY"));
        var terms = schedule.Text("TERMS_AND_BILLINGS").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(t => t.Split('/')[0]).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var until = DateTime.UtcNow.AddDays(days);
        var items = new List<string>();
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, schedule.Text("ITEM_ID"), false))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                foreach (var s in _licenses.GetMosSubscriptionsSimplify(org.Id, true)
                    .Where(s => s.EndDate > DateTime.MinValue && s.EndDate <= until && (terms.Count == 0 || terms.Contains(s.TermDuration ?? ""))).OrderBy(s => s.EndDate))
                    items.Add($"{org.Name}: {(string.IsNullOrEmpty(s.FriendlyName) ? s.OfferId : s.FriendlyName)}, {s.Quantity} × {s.TermDuration}, ends {s.EndDate:yyyy-MM-dd}{(s.AutoRenewEnabled ? " (renews)" : "")}");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The subscriptions of {org.Name} were not read: {ex.Message}", $"ItemId: {org.Id}");
            }
        }
        foreach (var item in items)
            _tasks.Write("Expiring: " + item);
        _tasks.Write($"{items.Count} subscriptions end within {days} days.");
        if (items.Count == 0)
            return Task.CompletedTask;
        var test = schedule.Flag("TEST_MODE") ? " (test mode)" : "";
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Text("EMAIL_ADDRESS_TO_NOTIFY"), "O365SubscriptionsExpirationReportLetter",
                $"Microsoft 365 subscriptions ending within {days} days{test}", ReportLetter.List(items, $"These Microsoft 365 subscriptions end within {days} days{test}:"),
                new Dictionary<string, string> { ["Days"] = days.ToString(CultureInfo.InvariantCulture), ["Count"] = items.Count.ToString(CultureInfo.InvariantCulture) });
        return Task.CompletedTask;
    }
}
