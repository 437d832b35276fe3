using System;
using System.Collections.Generic;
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
/// The work of SCHEDULE_TASK_SEND_MS_CLOUD_AGREEMENT_REPORT (the administrator's): where each Microsoft 365
/// organization stands with the Microsoft Customer Agreement (accepted, by whom and when; sent and waiting; not sent),
/// as the panel keeps its acceptances (<see cref="IMicrosoftCloudAgreementController.GetCloudAgreementAcceptanceForOrganization"/>),
/// mailed to EMAIL_ADDRESS_TO_NOTIFY (else the schedule's notification groups) with the mail template
/// MSCloudAgreementReportLetter. An organization that can't be read is a warning and the others are still listed.
/// </summary>
public class MsCloudAgreementReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SEND_MS_CLOUD_AGREEMENT_REPORT";

    private readonly IMicrosoftCloudAgreementController _agreements;
    private readonly IOrganizationController _orgs;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public MsCloudAgreementReportTask(IMicrosoftCloudAgreementController agreements, IOrganizationController orgs, ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _agreements = agreements;
        _orgs = orgs;
        _system = system;
        _users = users;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var items = new List<string>();
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, null, false).OrderBy(o => o.Name))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var a = _agreements.GetCloudAgreementAcceptanceForOrganization(org.Id);
                items.Add(a == null ? $"{org.Name}: not sent"
                    : a.Accepted ? $"{org.Name}: accepted by {a.FirstName} {a.LastName} ({a.Email}) on {a.DateAgreedUtc:yyyy-MM-dd}"
                    : $"{org.Name}: sent to {a.Email}, not accepted yet");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The agreement of {org.Name} was not read: {ex.Message}", $"ItemId: {org.Id}");
            }
        }
        foreach (var item in items)
            _tasks.Write(item);
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Text("EMAIL_ADDRESS_TO_NOTIFY"), "MSCloudAgreementReportLetter",
                "Microsoft Customer Agreements", ReportLetter.List(items, "Where the customers stand with the Microsoft Customer Agreement:"));
        return Task.CompletedTask;
    }
}
