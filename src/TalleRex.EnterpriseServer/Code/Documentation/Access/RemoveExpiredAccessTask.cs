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

namespace TalleRex.EnterpriseServer.Code.Documentation.Access;

/// <summary>
/// The work of SCHEDULE_TASK_DOCUMENTATION_REMOVE_EXPIRED_ACCESS: the documentation items' access grants whose time
/// ran out (their expiry, or the hours of view given from their start) more than DELETION_DELAY_DAYS ago are removed
/// through <see cref="IAccessItemsController.DeleteAccessItem"/>; one that can't be removed is a warning.
/// </summary>
public class RemoveExpiredAccessTask(EnterpriseServerContext db, IAccessItemsController access, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DOCUMENTATION_REMOVE_EXPIRED_ACCESS";
    public static readonly string[] Parameters = ["DELETION_DELAY_DAYS:Integer"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var delay = int.TryParse(schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "DELETION_DELAY_DAYS")?.ParameterValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        var before = DateTime.UtcNow.AddDays(-delay);
        var expired = db.AccessItems.AsNoTracking().Where(a => a.ExpirationDate != null || (a.SettedAccessAvailable != null && a.ViewAvaialbleHours != null)).ToList()
            .Select(AccessItemsController.ToModel).Where(a => a.PasswordAccessExpiration < before).ToList();
        var removed = 0;
        foreach (var item in expired)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                access.DeleteAccessItem(item.Id);
                removed++;
            }
            catch (Exception ex)
            {
                tasks.WriteWarning(Scheduler.Source, TaskId, item.Id.ToString(CultureInfo.InvariantCulture), $"The access of user {item.AccessUserId} (access item {item.Id}) was not removed: {ex.Message}", null);
            }
        }
        tasks.Write($"{removed} access grant(s) expired before {before:yyyy-MM-dd HH:mm} (UTC) removed.");
        return Task.CompletedTask;
    }
}
