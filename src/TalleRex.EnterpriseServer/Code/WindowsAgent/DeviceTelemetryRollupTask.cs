using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_DEVICE_TELEMETRY_ROLLUP (panel DeviceTelemetryRollup): each device of ORGANIZATION_ID (all
/// that the owner reaches where none) has its last week of telemetry and DEX events (its agent's messages on the IoT
/// hub) rolled up into the DEX score that DeviceInfo keeps for the devices list, the DEX dashboard and the DEX score
/// report (DexScoreOverall, DexBand, DexReasons, TopIssueFactor, TopIssueText, DexRollupIssue, DexGeneratedUtc). Each
/// factor that the telemetry measures scores its weight in full at its good value and nothing at its bad one (linear
/// between, <see cref="Factors"/>); the score is the points kept out of the weight of the factors measured. A device
/// with no telemetry in the week keeps its last score.
/// </summary>
public class DeviceTelemetryRollupTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DEVICE_TELEMETRY_ROLLUP";

    /// <summary>The factors that the telemetry measures: weight, the value that keeps it all and the one that loses it all.</summary>
    private static readonly (DexReason Reason, int Weight, double Good, double Bad, string Text)[] Factors =
    [
        (DexReason.Cpu, 15, 70, 95, "CPU use (95th percentile) {0:0}%"),
        (DexReason.Memory, 15, 80, 97, "Memory in use (95th percentile) {0:0}%"),
        (DexReason.DiskCapacity, 15, 20, 5, "Lowest drive free space {0:0}%"),
        (DexReason.DiskPerformance, 10, 1, 5, "Disk queue (95th percentile) {0:0.0}"),
        (DexReason.Gpu, 5, 80, 98, "GPU use (95th percentile) {0:0}%"),
        (DexReason.Wifi, 10, 60, 20, "Wi-Fi signal {0:0}%"),
        (DexReason.DexEvents, 20, 0, 10, "{0:0} critical or error DEX events"),
    ];

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public DeviceTelemetryRollupTask(IWindowsAgentController agent, EnterpriseServerContext db, ITaskManager tasks)
    {
        (_agent, _db, _tasks) = (agent, db, tasks);
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (end, orgItemId) = (DateTime.UtcNow, schedule.Number("ORGANIZATION_ID"));
        var start = end.AddDays(-7);
        foreach (var device in _agent.GetDevicesPagedByFilter(new DevicesFilterPaged { OrgItemId = orgItemId, OrderBy = "Name", OrderByAscDirection = true }).Items ?? [])
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var samples = _agent.GetTelemetry(device.ID, start, end);
                var row = _db.DeviceInfo.FirstOrDefault(i => i.Id == device.ID);
                if (samples.Length == 0 || row == null)
                {
                    _tasks.Write($"{device.Name}: no telemetry in the last week.");
                    continue;
                }
                var events = _agent.GetDeviceDexEvents(device.ID, start, end, null!, null!, null!, 0, 0).Data ?? [];
                var measured = new Dictionary<DexReason, double?>
                {
                    [DexReason.Cpu] = P95(samples.Where(t => t.Cpu is { Length: > 0 }).Select(t => (double)t.Cpu.Average(c => c.PercentUssage))),
                    [DexReason.Memory] = P95(samples.Where(t => t.Memory?.TotalMb > 0).Select(t => (double)(t.Memory.InUseMb * 100 / t.Memory.TotalMb))),
                    [DexReason.DiskCapacity] = samples.Last().Drive?.Where(d => d.TotalMb > 0).Select(d => (double?)((d.TotalMb - d.InUseMb) * 100 / d.TotalMb)).Min(),
                    [DexReason.DiskPerformance] = P95(samples.SelectMany(t => t.DiskQueue ?? []).Select(q => (double)q.AvgQueueLength)),
                    [DexReason.Gpu] = P95(samples.SelectMany(t => t.Gpu ?? []).Select(g => (double)g.UsagePercent)),
                    [DexReason.Wifi] = samples.Where(t => t.WifiSignal != null).Select(t => (double)t.WifiSignal.SignalQuality).DefaultIfEmpty(-1).Average() is var w and >= 0 ? w : null,
                    [DexReason.DexEvents] = events.Count(e => e.Level is DeviceDexEventLevel.Critical or DeviceDexEventLevel.Error),
                };
                var scored = Factors.Where(x => measured[x.Reason] != null).Select(x =>
                {
                    var value = measured[x.Reason]!.Value;
                    var kept = x.Weight * Math.Clamp((value - x.Bad) / (x.Good - x.Bad), 0, 1);
                    return (x.Reason, x.Weight, Lost: x.Weight - kept, Text: string.Format(global::System.Globalization.CultureInfo.InvariantCulture, x.Text, value));
                }).ToList();
                var overall = (int)Math.Round(100 * (1 - scored.Sum(s => s.Lost) / scored.Sum(s => s.Weight)));
                var top = scored.Where(s => s.Lost > 0).OrderByDescending(s => s.Lost).FirstOrDefault();
                row.DexScoreOverall = overall;
                row.DexBand = (byte)(overall >= 85 ? DexBand.Healthy : overall >= 70 ? DexBand.Caution : overall >= 50 ? DexBand.Degraded : DexBand.Critical);
                row.DexReasons = (int)scored.Where(s => s.Lost > 0).Aggregate(DexReason.None, (a, s) => a | s.Reason);
                (row.TopIssueFactor, row.TopIssueText) = top.Weight > 0 ? ((short?)top.Reason, top.Text) : (null, null);
                row.DexRollupIssue = (byte)(top.Reason == DexReason.DiskCapacity ? DexRollupIssue.Storage : top.Reason == DexReason.Wifi ? DexRollupIssue.Wifi : DexRollupIssue.None);
                row.DexGeneratedUtc = end;
                _db.SaveChanges();
                _tasks.Write($"{device.Name}: DEX score {overall} ({(DexBand)row.DexBand}){(top.Weight > 0 ? ", " + top.Text : "")}.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, device.Name, $"{device.Name} was not rolled up: {ex.Message}", "");
            }
        }
        return Task.CompletedTask;
    }

    private static double? P95(IEnumerable<double> values)
    {
        var sorted = values.Order().ToList();
        return sorted.Count == 0 ? null : WindowsAgentController.Percentile(sorted, 0.95);
    }
}
