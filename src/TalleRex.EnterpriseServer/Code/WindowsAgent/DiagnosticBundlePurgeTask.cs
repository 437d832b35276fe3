using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_DIAGNOSTIC_BUNDLE_PURGE (panel DiagnosticBundlePurge): the devices' diagnostic bundles
/// requested more than NUMBER_OF_DAYS ago are removed with their analyses, and a pending upload that the agent has not
/// moved on for ABANDONED_UPLOAD_HOURS is abandoned as the agent abandons it (the bundle fails). A bundle that
/// fails is a warning of the task log and the others still go.
/// </summary>
public class DiagnosticBundlePurgeTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DIAGNOSTIC_BUNDLE_PURGE";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public DiagnosticBundlePurgeTask(IWindowsAgentController agent, EnterpriseServerContext db, ITaskManager tasks)
    {
        _agent = agent;
        _db = db;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (days, hours, now) = (schedule.Number("NUMBER_OF_DAYS"), schedule.Number("ABANDONED_UPLOAD_HOURS"), DateTime.UtcNow);

        if (hours > 0)
        {
            var stale = now.AddHours(-hours);
            var abandoned = (from b in _db.DeviceDiagnosticBundles
                             join d in _db.Device on b.DeviceId equals d.ID
                             where b.Status == (byte)DiagnosticBundleStatus.Pending && (b.ProgressAtUtc ?? b.DispatchedAtUtc ?? b.RequestedAtUtc) < stale
                             select new { b.Id, b.BundleGuid, d.Guid }).ToList();
            foreach (var bundle in abandoned)
                await Do(bundle.Id, "abandoned", () => _agent.AbandonDiagnosticBundleUpload(bundle.Guid, bundle.BundleGuid, $"No upload progress for {hours} hours"), cancellation);
        }

        if (days > 0)
        {
            var old = now.AddDays(-days);
            foreach (var id in _db.DeviceDiagnosticBundles.Where(b => b.RequestedAtUtc < old).Select(b => b.Id).ToList())
                await Do(id, "removed", () => _agent.DeleteDeviceDiagnosticBundle(id, null), cancellation);
        }
    }

    private async Task Do(int bundleId, string what, Func<Task> action, CancellationToken cancellation)
    {
        cancellation.ThrowIfCancellationRequested();
        try
        {
            await action();
            _tasks.Write($"Diagnostic bundle {bundleId} {what}");
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, $"{bundleId}", $"Diagnostic bundle {bundleId} was not {what}: {ex.Message}", "");
        }
    }
}
