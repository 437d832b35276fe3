using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// The work of the SCHEDULE_TASK_SUSPEND_PACKAGES kind (the suspend overused spaces panel): for the spaces below the
/// schedule's owner, the use of their disk space quota (DISKSPACE_OVERUSED) and of their bandwidth quota this month
/// (BANDWIDTH_OVERUSED), in per cent. At SUSPENSION_USAGE_THRESHOLD an active space is suspended (SUSPEND_OVERUSED)
/// and its owner gets the suspension letter (SEND_SUSPENSION_EMAIL); else at WARNING_USAGE_THRESHOLD the warning
/// letter (SEND_WARNING_EMAIL). A letter's subject and body take the space letters' fields ([Username],
/// [PackageName], ...), with the space's use below; it goes to the owner, to the owner's reseller when asked, and
/// apart to the BCC addresses.
/// </summary>
public class SuspendOverusedSpacesTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SUSPEND_PACKAGES";
    public static readonly string[] Parameters =
    [
        "DISKSPACE_OVERUSED:Boolean=true", "BANDWIDTH_OVERUSED:Boolean=true",
        "SEND_WARNING_EMAIL:Boolean=false", "WARNING_USAGE_THRESHOLD:Integer=80", "SEND_WARNING_EMAIL_TO_RESELLER:Boolean=false",
        "WARNING_MAIL_FROM", "WARNING_MAIL_BCC", "WARNING_MAIL_SUBJECT=The space [PackageName] is near its quota",
        "WARNING_MAIL_BODY=Hello [FullName],\r\n\r\nyour space [PackageName] has nearly used up its quota and will be suspended when it goes over it.",
        "SEND_SUSPENSION_EMAIL:Boolean=false", "SUSPENSION_USAGE_THRESHOLD:Integer=100", "SEND_SUSPENSION_EMAIL_TO_RESELLER:Boolean=false",
        "SUSPEND_OVERUSED:Boolean=true", "SUSPENSION_MAIL_FROM", "SUSPENSION_MAIL_BCC", "SUSPENSION_MAIL_SUBJECT=The space [PackageName] is suspended",
        "SUSPENSION_MAIL_BODY=Hello [FullName],\r\n\r\nyour space [PackageName] has gone over its quota and is suspended.",
    ];

    private readonly EnterpriseServerContext _db;
    private readonly IPackageController _packages;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;

    public SuspendOverusedSpacesTask(EnterpriseServerContext db, IPackageController packages, ISystemController system, IUserController users, ITaskManager tasks)
    {
        _db = db;
        _packages = packages;
        _system = system;
        _users = users;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var ownerId = Scheduler.OwnerOf(_db, schedule.PackageId) ?? 0;
        var uses = new Dictionary<int, List<string>>();
        var usage = new Dictionary<int, long>();
        void Read(DataSet set, string what)
        {
            foreach (DataRow row in set.Tables[1].Rows)
            {
                var (id, allocated, used, percent) = ((int)row["PackageID"], Convert.ToInt64(row["QuotaValue"]), Convert.ToInt64(row[set.Tables[1].TableName]), Convert.ToInt64(row["UsagePercentage"]));
                if (allocated <= 0 || id == schedule.PackageId)
                    continue;
                usage[id] = Math.Max(usage.GetValueOrDefault(id), percent);
                (uses.TryGetValue(id, out var list) ? list : uses[id] = []).Add($"{what}: {used} MB of {allocated} MB ({percent}%)");
            }
        }
        if (schedule.Flag("DISKSPACE_OVERUSED"))
            Read(_packages.GetPackagesDiskspacePaged(ownerId, 0, "", 0, 0), "Disk space");
        if (schedule.Flag("BANDWIDTH_OVERUSED"))
            Read(_packages.GetPackagesBandwidthPaged(ownerId, 0, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), DateTime.Now, "", 0, 0), "Bandwidth this month");

        var (warnAt, suspendAt) = (schedule.Number("WARNING_USAGE_THRESHOLD", 80), schedule.Number("SUSPENSION_USAGE_THRESHOLD", 100));
        foreach (var (packageId, percent) in usage)
        {
            cancellation.ThrowIfCancellationRequested();
            var space = _packages.GetPackage(packageId);
            if (percent >= suspendAt)
            {
                if (schedule.Flag("SUSPEND_OVERUSED") && space.StatusId == (int)PackageStatus.Active)
                {
                    var result = _packages.ChangePackageStatus(packageId, PackageStatus.Suspended);
                    if (result < 0)
                        _tasks.WriteWarning(Scheduler.Source, TaskId, space.PackageName, $"The space {space.PackageName} was not suspended ({result}).", $"PACKAGE_ID={packageId}");
                    else
                        _tasks.Write($"The space {space.PackageName} ({packageId}) is suspended: {string.Join("; ", uses[packageId])}.");
                }
                if (schedule.Flag("SEND_SUSPENSION_EMAIL"))
                    Letter(schedule, "SUSPENSION", space, uses[packageId]);
            }
            else if (percent >= warnAt && schedule.Flag("SEND_WARNING_EMAIL"))
            {
                Letter(schedule, "WARNING", space, uses[packageId]);
            }
        }
        _tasks.Write($"{usage.Count} space(s) with quotas checked.");
        return Task.CompletedTask;
    }

    /// <summary>The letter of the kind (WARNING or SUSPENSION) to the space's owner, its reseller when asked, and apart to BCC.</summary>
    private void Letter(ScheduleInfo schedule, string kind, PackageInfo space, List<string> uses)
    {
        var owner = _db.Users.Where(u => u.UserID == space.UserId).Select(u => new { u.Email, u.OwnerID }).First();
        var to = new List<string?> { owner.Email };
        if (schedule.Flag($"SEND_{kind}_EMAIL_TO_RESELLER"))
            to.Add(_db.Users.Where(u => u.UserID == owner.OwnerID).Select(u => u.Email).FirstOrDefault());
        var subject = _packages.EvaluateUserPackageTempate(space.UserId, space.PackageId, schedule.Value($"{kind}_MAIL_SUBJECT"));
        var body = _packages.EvaluateUserPackageTempate(space.UserId, space.PackageId, schedule.Value($"{kind}_MAIL_BODY"))
                   + "\r\n\r\n" + string.Join("\r\n", uses);
        var from = schedule.Value($"{kind}_MAIL_FROM");
        var recipients = string.Join(";", to.Where(e => !string.IsNullOrWhiteSpace(e)));
        if (recipients.Length == 0)
            _tasks.WriteWarning(Scheduler.Source, TaskId, space.PackageName, $"The owner of space {space.PackageName} has no e-mail address: no {kind.ToLowerInvariant()} letter.", $"PACKAGE_ID={space.PackageId}");
        else
            ScheduleTaskLetters.Send(_system, _users, _tasks, schedule, recipients, subject, body, false, from);
        if (schedule.Value($"{kind}_MAIL_BCC").Length > 0)
            ScheduleTaskLetters.Send(_system, _users, _tasks, schedule, schedule.Value($"{kind}_MAIL_BCC"), subject, body, false, from);
    }
}
