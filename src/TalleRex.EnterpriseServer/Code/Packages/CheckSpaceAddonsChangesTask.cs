using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// The work of SCHEDULE_TASK_CHECK_SPACE_ADDONS_CHANGES_AND_NOTIFY_TASK: the add-on changes of the schedule's space and
/// the spaces below it that the add-ons history holds and no letter has told yet (added, changed, deleted, by whom),
/// in a letter to EMAIL_ADDRESS_TO_NOTIFY (template SpaceAddonsHistoryNotificationLetter); once it is sent they are
/// marked told. No new change, no letter.
/// </summary>
public class CheckSpaceAddonsChangesTask(EnterpriseServerContext db, ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks)
    : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CHECK_SPACE_ADDONS_CHANGES_AND_NOTIFY_TASK";
    public static readonly string[] Parameters = ["EMAIL_ADDRESS_TO_NOTIFY"];

    private static readonly string[] Actions = ["", "Added", "Changed", "Deleted"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var spaces = PackageController.NestedPackageIds(db, schedule.PackageId);
        var changes = db.PackageAddonsHistory.Where(h => !h.IsNotificationProcessed && spaces.Contains(h.PackageID)).OrderBy(h => h.Id).ToList();
        tasks.Write($"{changes.Count} add-on change(s) not told yet.");
        if (changes.Count == 0)
            return;
        var ids = changes.Select(c => c.PackageID).Distinct().ToList();
        var names = db.Packages.Where(p => ids.Contains(p.PackageID)).ToDictionary(p => p.PackageID, p => p.PackageName);
        var report = ReportLetter.Table(["Space", "Add-on", "Quantity", "Change", "By", "Date (UTC)"], changes.Select(c => new object?[]
        {
            names.GetValueOrDefault(c.PackageID), c.AddonName, c.Quantity, c.ActionId is > 0 and < 4 ? Actions[c.ActionId] : c.ActionId.ToString(global::System.Globalization.CultureInfo.InvariantCulture),
            c.ModifiedByFullName, c.ModifiedDate.ToString("g", global::System.Globalization.CultureInfo.InvariantCulture),
        }));
        var to = schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "EMAIL_ADDRESS_TO_NOTIFY")?.ParameterValue;
        if (!ReportLetter.Send(db, system, users, security, tasks, schedule, to, "SpaceAddonsHistoryNotificationLetter", $"Space add-ons changed: {changes.Count} change(s)", report))
            return;
        foreach (var change in changes)
            change.IsNotificationProcessed = true;
        db.SaveChanges();
    }
}
