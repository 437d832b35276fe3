using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// The work of SCHEDULE_TASK_GUARDED_ACTION_RETENTION: the guarded actions' runs (GuardedActionExecution, which
/// <see cref="GuardedActionRunner"/> leaves) that failed more than FAILED_RETENTION_DAYS ago and that succeeded more
/// than SUCCEEDED_RETENTION_DAYS ago are deleted, BATCH_SIZE rows at a time; a value under 1, which the panel
/// doesn't take, leaves the backlog as it is.
/// </summary>
public class GuardedActionRetentionTask(EnterpriseServerContext db, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_GUARDED_ACTION_RETENTION";
    public static readonly string[] Parameters = ["FAILED_RETENTION_DAYS:Integer", "SUCCEEDED_RETENTION_DAYS:Integer", "BATCH_SIZE:Integer"];

    private const byte Done = 1, Failed = 2;

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (failedDays, succeededDays, batch) = (schedule.Number("FAILED_RETENTION_DAYS"), schedule.Number("SUCCEEDED_RETENTION_DAYS"), schedule.Number("BATCH_SIZE"));
        if (failedDays < 1 || succeededDays < 1 || batch < 1)
        {
            tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, "The retention days and the batch size are 1 or more: nothing was deleted.", null);
            return Task.CompletedTask;
        }

        foreach (var (status, days, name) in new[] { (Failed, failedDays, "failed"), (Done, succeededDays, "succeeded") })
        {
            var before = DateTime.UtcNow.AddDays(-days);
            var deleted = 0;
            while (true)
            {
                cancellation.ThrowIfCancellationRequested();
                var ids = db.GuardedActionExecution.Where(r => r.Status == status && r.CreatedDateUtc < before).OrderBy(r => r.Id).Select(r => r.Id).Take(batch).ToList();
                if (ids.Count == 0)
                    break;
                deleted += db.GuardedActionExecution.Where(r => ids.Contains(r.Id)).ExecuteDelete();
            }
            tasks.Write($"{deleted} {name} run(s) older than {days} day(s) deleted.");
        }
        return Task.CompletedTask;
    }
}
