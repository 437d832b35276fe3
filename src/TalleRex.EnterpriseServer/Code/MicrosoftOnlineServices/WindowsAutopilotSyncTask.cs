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
/// The work of SCHEDULE_TASK_WINDOWS_AUTOPILOT_SYNC (its panel picks ORGANIZATION_ID, empty for all customers): each
/// agent device of the organizations has its Windows Autopilot registration read from the tenant and kept on its
/// info (<see cref="IMicrosoftOnlineServicesController.SyncDeviceWithWindowsAutopilot"/>), which the device pages show.
/// A device that fails is a warning and the others still run.
/// </summary>
public class WindowsAutopilotSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_WINDOWS_AUTOPILOT_SYNC";
    public const string OrganizationId = "ORGANIZATION_ID";

    private readonly IMicrosoftOnlineServicesController _online;
    private readonly IOrganizationController _orgs;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public WindowsAutopilotSyncTask(IMicrosoftOnlineServicesController online, IOrganizationController orgs, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _orgs = orgs;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, schedule.Text(OrganizationId), false))
        {
            foreach (var device in _db.Device.Where(d => d.ItemID == org.Id && !d.Deleted).Select(d => new { d.Guid, d.Name }).ToList())
            {
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    var state = await _online.SyncDeviceWithWindowsAutopilot(device.Guid, org.Id);
                    _tasks.Write($"{org.Name}: {device.Name} is {state}.");
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _tasks.WriteWarning(Scheduler.Source, TaskId, device.Name, $"The Autopilot registration of {device.Name} ({org.Name}) was not read: {ex.Message}", $"ItemId: {org.Id}");
                }
            }
        }
    }
}
