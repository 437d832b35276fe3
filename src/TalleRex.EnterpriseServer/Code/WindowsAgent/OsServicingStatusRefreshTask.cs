using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_OS_SERVICING_STATUS_REFRESH (panel OsServicingStatusRefresh, no parameters): each device's
/// operating system is looked up in the servicing catalogue (OperationSystems, the longest name that the reported
/// caption holds, and its OperationSystemFamilies, by the reported display version, else by the build's major number),
/// and the device meets the OS SLA (DeviceInfo.IsOperationSystemMeetSla, which the devices list, the devices report and
/// the device's update status read) while the end of servicing of its edition (LTSC, Enterprise/Education, else
/// consumer) has not passed. A device whose system the catalogue doesn't hold has no known end and meets it.
/// </summary>
public class OsServicingStatusRefreshTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_OS_SERVICING_STATUS_REFRESH";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public OsServicingStatusRefreshTask(IWindowsAgentController agent, EnterpriseServerContext db, ITaskManager tasks)
    {
        (_agent, _db, _tasks) = (agent, db, tasks);
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var systems = _db.OperationSystems.AsNoTracking().Include(o => o.Families).ToList().OrderByDescending(o => o.Name?.Length ?? 0).ToList();
        var today = DateTime.UtcNow.Date;
        var ids = (_agent.GetDevicesPagedByFilter(new DevicesFilterPaged()).Items ?? []).Select(d => d.ID).ToList();
        var (meet, fail) = (0, 0);
        foreach (var row in _db.DeviceInfo.Where(i => ids.Contains(i.Id)).Include(i => i.IdNavigation).ToList())
        {
            cancellation.ThrowIfCancellationRequested();
            JObject? json = null;
            try { json = string.IsNullOrEmpty(row.Info) ? null : JObject.Parse(row.Info); } catch (Newtonsoft.Json.JsonException) { }
            var caption = row.OsCaption ?? "";
            var display = (json?.SelectToken("SystemInfo.OS.DisplayVersion") ?? json?.SelectToken("SystemInfo.DisplayVersion"))?.ToString();
            var build = row.OsBuildNumber ?? (json?.SelectToken("SystemInfo.OS.BuildNumber") ?? json?.SelectToken("SystemInfo.OS.Version"))?.ToString() ?? "";
            var major = int.TryParse(new string(build.TakeWhile(char.IsDigit).ToArray()), out var m) ? m : -1;
            var system = systems.FirstOrDefault(o => !string.IsNullOrEmpty(o.Name) && caption.Contains(o.Name, StringComparison.OrdinalIgnoreCase));
            var family = system?.Families.FirstOrDefault(f => !string.IsNullOrEmpty(display) && string.Equals(f.DisplayVersion, display, StringComparison.OrdinalIgnoreCase))
                         ?? system?.Families.FirstOrDefault(f => f.Major == major);
            var end = family == null ? null
                : caption.Contains("LTSC", StringComparison.OrdinalIgnoreCase) || caption.Contains("LTSB", StringComparison.OrdinalIgnoreCase) ? family.EndOfServicingLtsc
                : caption.Contains("Enterprise", StringComparison.OrdinalIgnoreCase) || caption.Contains("Education", StringComparison.OrdinalIgnoreCase) ? family.EndOfServicingEnterprise
                : family.EndOfServicingConsumer;
            row.IsOperationSystemMeetSla = end == null || end.Value.Date >= today;
            (meet, fail) = row.IsOperationSystemMeetSla ? (meet + 1, fail) : (meet, fail + 1);
            _tasks.Write(family == null
                ? $"{row.IdNavigation?.Name}: \"{caption}\" {display ?? build} is not in the servicing catalogue."
                : $"{row.IdNavigation?.Name}: {system!.Name} {family.DisplayVersion}, end of servicing {(end == null ? "none" : end.Value.ToString("yyyy-MM-dd"))}: {(row.IsOperationSystemMeetSla ? "serviced" : "end of servicing")}.");
        }
        _db.SaveChanges();
        _tasks.Write($"{meet} devices serviced, {fail} at the end of servicing.");
        return Task.CompletedTask;
    }
}
