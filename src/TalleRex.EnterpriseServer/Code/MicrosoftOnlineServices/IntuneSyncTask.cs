using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_INTUNE_SYNC, the daily schedule that <see cref="IOrganizationController.UpdateIntuneScheduleForAllOrgs"/>
/// keeps in each space whose Microsoft 365 organization has an Intune offer: every device template of the space's
/// organizations that holds Intune settings or a compliance template is written to its tenant again (a configuration
/// policy and a compliance policy named after it, or removed when its profile is off). A template that fails is a
/// warning and the others still run.
/// </summary>
public class IntuneSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_INTUNE_SYNC";

    private readonly IMicrosoftOnlineServicesController _online;
    private readonly IOrganizationController _orgs;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public IntuneSyncTask(IMicrosoftOnlineServicesController online, IOrganizationController orgs, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _orgs = orgs;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        string[] keys = [nameof(WinAgentSettingsKey.IntuneSettings), nameof(WinAgentSettingsKey.IntuneCompliance)];
        foreach (var org in M365ScheduledTask.Organizations(_orgs, _security, schedule, null, true))
        {
            var ids = _db.Device.Where(d => d.ItemID == org.Id && !d.Deleted && d.SettingId != null).Select(d => d.SettingId!.Value)
                .Union(_db.WinAgentSettings.Where(s => s.ItemId == org.Id).Select(s => s.Id)).ToList();
            var templates = _db.WinAgentSettingsValues.AsNoTracking().Where(v => ids.Contains(v.SettingId) && keys.Contains(v.Key.Name))
                .Select(v => new { v.SettingId, Key = v.Key.Name, v.Setting.Name }).ToList();
            foreach (var template in templates)
            {
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    if (template.Key == keys[0])
                        await _online.SyncIntuneDevicesTemplateSettings(org.Id, template.SettingId);
                    else
                        await _online.SyncIntuneComplianceTemplateSettings(org.Id, template.SettingId);
                    _tasks.Write($"{org.Name}: the {(template.Key == keys[0] ? "configuration" : "compliance")} policy of the template {template.Name} is in step.");
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _tasks.WriteWarning(Scheduler.Source, TaskId, template.Name, $"The Intune {template.Key} of the template {template.Name} ({org.Name}) were not synced: {ex.Message}", $"ItemId: {org.Id}, TemplateId: {template.SettingId}");
                }
            }
        }
    }
}
