using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_SEND_MS_CLOUD_AGREEMENT (the administrator's): each Microsoft 365 organization whose
/// customer has not accepted the Microsoft Customer Agreement (here or in Partner Center) and holds no link still open
/// is sent a new link on WEB_PORTAL_URL, to its space owner's address (<see cref="IMicrosoftCloudAgreementController.SendMSCloudAgreementMessages"/>).
/// An organization that fails (no address, its tenant unreachable) is a warning and the others still run.
/// </summary>
public class MsCloudAgreementTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SEND_MS_CLOUD_AGREEMENT";

    private readonly IMicrosoftCloudAgreementController _agreements;
    private readonly IOrganizationController _orgs;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public MsCloudAgreementTask(IMicrosoftCloudAgreementController agreements, IOrganizationController orgs, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _agreements = agreements;
        _orgs = orgs;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var url = schedule.Text("WEB_PORTAL_URL");
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, null, false))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var open = _db.CloudAgreementAcceptances.Where(a => a.OrganizationId == org.Id && !a.Accepted)
                    .Select(a => new { a.LastDispayTime, a.PeriodOfDisplayingInSec }).ToList()
                    .Any(a => a.LastDispayTime.AddSeconds(a.PeriodOfDisplayingInSec) > DateTime.UtcNow);
                if (open || _agreements.CheckCustomerAgreementsExistanse(org.Id))
                    continue;
                var email = _db.Packages.Where(p => p.PackageID == org.PackageId).Select(p => p.User.Email).FirstOrDefault() ?? "";
                _agreements.SendMSCloudAgreementMessages(org.Id, url, email);
                _tasks.Write($"{org.Name}: the agreement link was sent to {email}.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The agreement of {org.Name} was not sent: {ex.Message}", $"ItemId: {org.Id}");
            }
        }
        return Task.CompletedTask;
    }
}
