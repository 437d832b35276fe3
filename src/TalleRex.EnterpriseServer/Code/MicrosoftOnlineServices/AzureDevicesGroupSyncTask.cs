using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_DEVICES_GROUP_SYNC, which a device template's Entra devices group schedules (daily,
/// one a organization): the Entra group of each of the organization's device templates (DEVICE_TEMPLATE_ID, empty for
/// every template that the organization's devices use or that it holds) whose devices group is on, or whose cloud update
/// mode is Windows Update for Business or Autopatch (as the devices page's save takes it), its own value or its parent's, is made when missing and given the template's devices (<see cref="IMicrosoftOnlineServicesController.CreateDevicesGroup"/>).
/// A template that fails is a warning and the others still run.
/// </summary>
public class AzureDevicesGroupSyncTask : Scheduler.IScheduleTaskWork
{
    private readonly IMicrosoftOnlineServicesController _online;
    private readonly IOrganizationController _orgs;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public AzureDevicesGroupSyncTask(IMicrosoftOnlineServicesController online, IOrganizationController orgs, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _orgs = orgs;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var templateId = schedule.Number(ScheduleTaskParamters.AzureDevicesGroupSyncTask.DeviceTemplateId);
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, schedule.Text(ScheduleTaskParamters.AzureDevicesGroupSyncTask.OrganizationId), false))
        {
            var ids = templateId > 0 ? [templateId]
                : _db.Device.Where(d => d.ItemID == org.Id && !d.Deleted && d.SettingId != null).Select(d => d.SettingId!.Value)
                    .Union(_db.WinAgentSettings.Where(s => s.ItemId == org.Id).Select(s => s.Id)).ToList();
            foreach (var template in _db.WinAgentSettings.AsNoTracking().Where(s => ids.Contains(s.Id)).Select(s => new { s.Id, s.Name, s.ParentId }).ToList())
            {
                cancellation.ThrowIfCancellationRequested();
                if ((GroupEnabled(template.Id) ?? GroupEnabled(template.ParentId)) != true
                    && MicrosoftOnlineServicesController.MsoCloudUpdateMode(_db, template.Id, template.ParentId) is not (CloudUpdateModeEnum.WindowsUpdateForBusiness or CloudUpdateModeEnum.Autopatch))
                    continue;
                try
                {
                    await _online.CreateDevicesGroup(org.Id, template.Id);
                    _tasks.Write($"{org.Name}: the devices group of the template {template.Name} is in step.");
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _tasks.WriteWarning(Scheduler.Source, schedule.TaskId, template.Name, $"The devices group of the template {template.Name} ({org.Name}) was not synced: {ex.Message}", $"ItemId: {org.Id}, TemplateId: {template.Id}");
                }
            }
        }
    }

    /// <summary>The template's own devices group switch, null when it sets none.</summary>
    private bool? GroupEnabled(int? templateId) =>
        templateId == null ? null
            : bool.TryParse(_db.WinAgentSettingsValues.AsNoTracking().Where(v => v.SettingId == templateId && v.Key.Name == nameof(WinAgentSettingsKey.AzureDevicesGroupEnabled))
                .Select(v => v.Value).FirstOrDefault(), out var on) ? on : null;
}
