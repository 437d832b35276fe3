using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.OS;
using P = TalleRex.EnterpriseServer.Base.Scheduling.ScheduleTaskParamters.CloudReportTask;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;

/// <summary>
/// The work of SCHEDULE_TASK_CLOUD_FOLDERS_OVERAGE_REPORT (the add-schedule page's panel, and the cloud folders page's
/// report of one organization): the shared and/or personal folders whose used size (the file server's quota usage) is
/// beyond their quota, per organization, in the CloudFoldersOverageReportLetter to EMAIL or the notification groups.
/// An organization whose folders can't be read is a warning.
/// </summary>
public class CloudFoldersOverageReportTask(ICynedexCloudFoldersController folders, IOrganizationController organizations, EnterpriseServerContext db,
    ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public static readonly string[] Parameters = [P.EmailParameter, $"{P.IncludeSharedFolders}:Boolean=false", $"{P.IncludePersonalFolders}:Boolean=false", P.OrganizationIdParameter];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (shared, personal) = (schedule.Flag(P.IncludeSharedFolders), schedule.Flag(P.IncludePersonalFolders));
        var rows = new List<string?[]>();
        foreach (var org in schedule.Organizations(organizations, tasks, P.OrganizationIdParameter))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var found = new List<SystemFile>();
                if (shared)
                    found.AddRange(folders.GetEnterpriseFoldersPaged(org.Id, true, false, 0, "", "", 0, int.MaxValue, false).PageItems);
                if (personal)
                    found.AddRange(folders.GetPersonalFoldersPaged(org.Id, "", "", 0, int.MaxValue, true).PageItems);
                foreach (var folder in found)
                    if (folder.FRSMQuotaMB > 0 && folder.Size > folder.FRSMQuotaMB)
                        rows.Add([org.Name, folder.Name, folder.AccountID > 0 ? "Personal" : "Shared", Mb(folder.FRSMQuotaMB), Mb(folder.Size), Mb(folder.Size - folder.FRSMQuotaMB)]);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The cloud folders of {org.Name} were not read: {ex.Message}", $"ITEM_ID={org.Id}");
            }
        }
        tasks.Write($"{rows.Count} cloud folder(s) over their quota.");
        var report = ReportLetter.Table(["Organization", "Folder", "Type", "Quota (MB)", "Used (MB)", "Over (MB)"], rows);
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Text(P.EmailParameter), "CloudFoldersOverageReportLetter",
            $"Cloud folders over their quota: {rows.Count}", report);
        return Task.CompletedTask;
    }

    private static string Mb(long value) => value.ToString(CultureInfo.InvariantCulture);
}
