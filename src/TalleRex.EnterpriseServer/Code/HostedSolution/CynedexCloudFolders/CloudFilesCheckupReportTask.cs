using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;

/// <summary>
/// The work of SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT (the add-schedule page's panel, and the cloud folders page's
/// file check report): the files and folders of each organization's cloud folders whose path is longer than
/// MAX_DEFINED_LENGTH (the file server's FindErrorsInFolder), after the folders' permissions are written again when
/// FIX_AUDIT_PERMISSIONS asks. SEND_GLOBAL_REPORT sends one CloudFilesCheckupReportLetter of all organizations, else
/// each organization has its OrganizationCloudFilesCheckupReportLetter; a report that finds nothing is sent only when
/// FORCE_SEND_EMPTY_REPORT (the cloud folders page's) asks. An organization that can't be read is a warning.
/// </summary>
public class CloudFilesCheckupReportTask(ICynedexCloudFoldersController folders, IOrganizationController organizations, EnterpriseServerContext db,
    ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT";
    /// <summary>The longest path that Windows' file APIs take without the long path prefix, when the schedule gives none.</summary>
    private const int DefaultMaxLength = 260;
    public static readonly string[] Parameters = ["EMAIL", $"MAX_DEFINED_LENGTH:Integer={DefaultMaxLength}", "ORGANIZATION_ITEM_ID:Integer=0", "SEND_GLOBAL_REPORT:Boolean=false", "FIX_AUDIT_PERMISSIONS:Boolean=false"];

    private static readonly string[] Headers = ["Organization", "Folder", "Path", "Error"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var max = schedule.Number("MAX_DEFINED_LENGTH");
        max = max > 0 ? max : DefaultMaxLength;
        var (global, force, email) = (schedule.Flag("SEND_GLOBAL_REPORT"), schedule.Flag("FORCE_SEND_EMPTY_REPORT"), schedule.Text("EMAIL"));
        var all = new List<string?[]>();
        foreach (var org in schedule.Organizations(organizations, tasks, "ORGANIZATION_ITEM_ID"))
        {
            cancellation.ThrowIfCancellationRequested();
            var rows = new List<string?[]>();
            try
            {
                if (schedule.Flag("FIX_AUDIT_PERMISSIONS"))
                {
                    folders.FixFoldersPermissions(org.Id);
                    tasks.Write($"The permissions of the cloud folders of {org.Name} were written again.");
                }
                var os = ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(db, ServiceProxyFactory.GetPackageServiceId(db, org.PackageId, "OS"));
                var found = folders.GetEnterpriseFoldersPaged(org.Id, false, false, 0, "", "", 0, int.MaxValue, false).PageItems
                    .Concat(folders.GetPersonalFoldersPaged(org.Id, "", "", 0, int.MaxValue, false).PageItems);
                foreach (var folder in found)
                    foreach (var error in os.FindErrorsInFolder(new CloudFilesReportItem { Name = folder.Name, FullPath = folder.FullName }, max) ?? [])
                        rows.Add([org.Name, folder.Name, error.FullPath, error.Error]);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The cloud folders of {org.Name} were not checked: {ex.Message}", $"ITEM_ID={org.Id}");
                continue;
            }
            tasks.Write($"{org.Name}: {rows.Count} path(s) longer than {max} characters.");
            all.AddRange(rows);
            if (!global && (rows.Count > 0 || force))
                ReportLetter.Send(db, system, users, security, tasks, schedule, email, "OrganizationCloudFilesCheckupReportLetter",
                    $"Cloud files checkup of {org.Name}: {rows.Count} problem(s)", ReportLetter.Table(Headers, rows), new Dictionary<string, string> { ["OrganizationName"] = global::System.Net.WebUtility.HtmlEncode(org.Name) });
        }
        if (global && (all.Count > 0 || force))
            ReportLetter.Send(db, system, users, security, tasks, schedule, email, "CloudFilesCheckupReportLetter",
                $"Cloud files checkup: {all.Count} problem(s)", ReportLetter.Table(Headers, all));
        return Task.CompletedTask;
    }
}
