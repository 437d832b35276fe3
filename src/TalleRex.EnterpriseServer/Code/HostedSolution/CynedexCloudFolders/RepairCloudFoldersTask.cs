using System;
using System.Collections.Generic;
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

namespace TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;

/// <summary>
/// The work of SCHEDULE_TASK_REPAIR_CLOUD_FOLDERS: in every organization of the space, a folder whose WebDAV rules are
/// missing on the cloud folders' site (a personal folder, or a shared one with permissions) has its recorded permissions
/// written again, and a drive map whose folder is gone is removed; with FIND_ERRORS_ONLY nothing is mended. What was
/// found goes in the RepairCloudFoldersLetter to EMAIL or the notification groups; a folder that fails is a warning.
/// </summary>
public class RepairCloudFoldersTask(ICynedexCloudFoldersController folders, IOrganizationController organizations, EnterpriseServerContext db,
    ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_REPAIR_CLOUD_FOLDERS";
    public static readonly string[] Parameters = ["EMAIL", "FIND_ERRORS_ONLY:Boolean=false"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var findOnly = schedule.Flag("FIND_ERRORS_ONLY");
        var rows = new List<string?[]>();
        foreach (var org in organizations.GetOrganizations(schedule.PackageId, true))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var shared = folders.GetEnterpriseFoldersPaged(org.Id, false, false, 0, "", "", 0, int.MaxValue, true).PageItems
                    .Where(f => folders.GetEnterpriseFolderPermissions(org.Id, f.Name).Permissions?.Length > 0);
                var personal = folders.GetPersonalFoldersPaged(org.Id, "", "", 0, int.MaxValue, false).PageItems
                    .Select(f => folders.GetEnterpriseFolderV2(org.Id, f.Name, false, false, true));
                foreach (var folder in shared.Concat(personal).Where(f => f.Rules == null || f.Rules.Length == 0))
                    rows.Add([org.Name, folder.Name, "The folder's WebDAV rules are missing", Mend(schedule, org.Name, folder.Name, findOnly, () => folders.FixFolderPermissions(org.Id, folder.Name))]);
                var abandoned = folders.GetEnterpriseAbandonedDriveMapsPaged(org.Id, "", "", 0, int.MaxValue).PageItems;
                foreach (var map in abandoned)
                    rows.Add([org.Name, map.LabelAs, $"The drive map {map.DriveLetter}: has no folder", Mend(schedule, org.Name, map.LabelAs, findOnly,
                        () => folders.DeleteEnterpriseAbandonedDriveMaps(org.Id, [map.Path]))]);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The cloud folders of {org.Name} were not checked: {ex.Message}", $"ITEM_ID={org.Id}");
            }
        }
        tasks.Write($"{rows.Count} cloud folder problem(s) found{(findOnly ? " (find errors only: nothing was mended)" : "")}.");
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Text("EMAIL"), "RepairCloudFoldersLetter",
            $"Cloud folders repair: {rows.Count} problem(s)", ReportLetter.Table(["Organization", "Folder", "Problem", "Outcome"], rows));
        return Task.CompletedTask;
    }

    private string Mend(ScheduleInfo schedule, string organization, string folder, bool findOnly, Action repair)
    {
        if (findOnly)
            return "Found";
        try
        {
            repair();
            return "Repaired";
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, folder, $"{organization}/{folder} was not repaired: {ex.Message}", "");
            return $"Not repaired: {ex.Message}";
        }
    }
}
