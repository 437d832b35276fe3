using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_GDAP_ADMIN_RELATIONSHIPS_CHECKING (the administrator's): the partner's active GDAP
/// relationships (<see cref="IMicrosoftOnlineServicesController.GetDelegatedAdminRelationships"/>) that end within
/// DAYS_BEFORE_EXPIRATION_NOTIFY days are written to the task log and mailed to NOTIFY_EMAIL (else the schedule's
/// notification groups) with the mail template AzureGdapAdminRelationshipsChecking; TEST_MODE marks the letter as a
/// test. No ConnectWise ticket is made (CREATE_CW_TICKET): the Enterprise Server opens tickets only for a customer's
/// contact, which a relationship doesn't name.
/// </summary>
public class GdapAdminRelationshipsCheckingTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_GDAP_ADMIN_RELATIONSHIPS_CHECKING";
    public static readonly string[] Parameters = ["NOTIFY_EMAIL", "DAYS_BEFORE_EXPIRATION_NOTIFY:Integer=30", "TEST_MODE:Boolean=false", "CREATE_CW_TICKET:Boolean=false", "NOT_ESCALATE_AFTER_HOURS:Boolean=false"];

    private readonly IMicrosoftOnlineServicesController _online;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public GdapAdminRelationshipsCheckingTask(IMicrosoftOnlineServicesController online, ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _system = system;
        _users = users;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var days = Math.Max(1, schedule.Number("DAYS_BEFORE_EXPIRATION_NOTIFY"));
        var until = DateTime.UtcNow.AddDays(days);
        var expiring = _online.GetDelegatedAdminRelationships(false, false, true)
            .Where(r => r.EndDateTime != null && r.EndDateTime <= until).OrderBy(r => r.EndDateTime).ToList();
        var items = expiring.Select(r => $"{r.Customer?.DisplayName} ({r.Customer?.TenantId}): {r.DisplayName} ends {r.EndDateTime:yyyy-MM-dd}").ToList();
        foreach (var item in items)
            _tasks.Write("Expiring: " + item);
        _tasks.Write($"{items.Count} active GDAP relationships end within {days.ToString(CultureInfo.InvariantCulture)} days.");
        if (items.Count == 0)
            return Task.CompletedTask;
        var test = schedule.Flag("TEST_MODE") ? " (test mode)" : "";
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Text("NOTIFY_EMAIL"), "AzureGdapAdminRelationshipsChecking",
                $"GDAP relationships ending within {days} days{test}", ReportLetter.List(items, $"These GDAP relationships end within {days} days{test}:"));
        return Task.CompletedTask;
    }
}
