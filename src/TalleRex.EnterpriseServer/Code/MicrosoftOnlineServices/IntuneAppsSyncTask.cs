using System;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_INTUNE_APPS_SYNC (its panel picks ORG_ITEM_ID, 0 for all): the Intune apps of each
/// Microsoft 365 organization are brought up to date in its tenant, the apps changed since their last sync written
/// again and the organization's own apps not yet there deployed (<see cref="IMicrosoftOnlineServicesController.SyncIntuneApps"/>).
/// An organization that fails is a warning and the others still run.
/// </summary>
public class IntuneAppsSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_INTUNE_APPS_SYNC";
    public const string OrgItemId = "ORG_ITEM_ID";

    private readonly IMicrosoftOnlineServicesController _online;
    private readonly IOrganizationController _orgs;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public IntuneAppsSyncTask(IMicrosoftOnlineServicesController online, IOrganizationController orgs, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _orgs = orgs;
        _security = security;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, schedule.Text(OrgItemId), false))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                await _online.SyncIntuneApps(org.Id, true);
                _tasks.Write($"{org.Name}: Intune apps synced.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The Intune apps of {org.Name} were not synced: {ex.Message}", $"ItemId: {org.Id}");
            }
        }
    }
}
