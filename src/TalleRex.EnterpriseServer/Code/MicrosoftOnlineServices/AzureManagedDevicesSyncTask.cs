using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_MANAGED_DEVICES_SYNC (its panel, and the unmanaged devices page's resync): the
/// Entra devices of the organization's tenant (ORGANIZATION_ID, empty for every Microsoft 365 organization of the
/// space's owner) replace the organization's rows of ManagedDevice, which the unmanaged devices page reads. An
/// organization whose tenant fails is a warning and the others still run.
/// </summary>
public class AzureManagedDevicesSyncTask : Scheduler.IScheduleTaskWork
{
    private readonly MicrosoftOnlineServicesController _online;
    private readonly IOrganizationController _orgs;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public AzureManagedDevicesSyncTask(MicrosoftOnlineServicesController online, IOrganizationController orgs, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _orgs = orgs;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, schedule.Text(ScheduleTaskParamters.AzureManagedDevicesSyncTask.OrganizationID), false))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var t = _online.MsoTenantOf(org.Id);
                var devices = t.Proxy.GetManagedDevices(t.Settings) ?? [];
                _db.ManagedDevice.RemoveRange(_db.ManagedDevice.Where(d => d.OrgItemId == org.Id));
                _db.ManagedDevice.AddRange(devices.Select(d => new ManagedDeviceEntity
                {
                    OrgItemId = org.Id, DisplayName = d.DisplayName, DeviceId = Guid.TryParse(d.DeviceId, out var id) ? id : Guid.Empty,
                    ObjectId = Guid.TryParse(d.ObjectId, out var obj) ? obj : Guid.Empty, Enabled = d.Enabled, IsCompliant = d.IsCompliant,
                    OperatingSystem = d.OperatingSystem, Version = d.Version, JoinType = d.JoinType, Owner = d.Owner, UserPrincipalName = d.UserPrincipalName,
                    ManagementAgent = d.ManagementAgent, Registered = d.Registered ?? DateTimeOffset.MinValue, Activity = d.Activity,
                    Groups = d.Groups is { Length: > 1000 } g ? g[..1000] : d.Groups, Ownership = d.Ownership, SerialNumber = d.SerialNumber,
                }));
                _db.SaveChanges();
                _tasks.Write($"{org.Name}: {devices.Length} Entra devices kept.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _db.ChangeTracker.Clear();
                _tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The devices of {org.Name} were not synced: {ex.Message}", $"ItemId: {org.Id}");
            }
        }
        return Task.CompletedTask;
    }
}
