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
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The work of SCHEDULE_TASK_REMOVE_ARCHIVES: in the organization that ORGANIZATION_ID names (every organization of the
/// space for 0) the users' archives are removed that are empty (REMOVE_EMPTY_ARCHIVES), older than the organization's
/// "maximum users archives age" in days (REMOVE_ARCHIVES_OLDER_THAN), or still being made for an account whose export is
/// in progress and older than REMOVE_PROCESSING_ARCHIVES_OLDER_THAN_DAYS (REMOVE_PROCESSING_ARCHIVES); TEST_MODE only
/// reports them. The RemoveUsersArchivesLetter lists them. Importing archives from blob storage or a store folder has no
/// path in this Enterprise Server (nothing records where those files come from): the run says so. An archive that
/// fails to go is a warning.
/// </summary>
public class RemoveArchivesTask(IOrganizationController organizations, EnterpriseServerContext db, ISystemController system, IUserController users,
    SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_REMOVE_ARCHIVES";
    public static readonly string[] Parameters = ["TEST_MODE:Boolean=true", "ORGANIZATION_ID:Integer=0", "EMAIL_ADDRESS_TO_NOTIFY", "REMOVE_EMPTY_ARCHIVES:Boolean=false",
        "REMOVE_ARCHIVES_OLDER_THAN:Boolean=false", "IMPORT_ARCHIVER_FROM_BLOB:Boolean=false", "IMPORT_ARCHIVER_FROM_STORE:Boolean=false",
        "REMOVE_PROCESSING_ARCHIVES:Boolean=false", "REMOVE_PROCESSING_ARCHIVES_OLDER_THAN_DAYS:Integer=7"];

    /// <summary>The account states of an archive that is still being made.</summary>
    private static readonly int[] Archiving = [(int)ExchangeAccountStatus.InQueueForMailExport, (int)ExchangeAccountStatus.ArchivingMailboxOnPremise,
        (int)ExchangeAccountStatus.ArchivingMailboxOnline, (int)ExchangeAccountStatus.PendingArchivingMailbox, (int)ExchangeAccountStatus.PendingExportOnPremiseMailboxActiveUserArchives,
        (int)ExchangeAccountStatus.PendingExportOnlineMailboxActiveUserArchives, (int)ExchangeAccountStatus.PendingExportOnlineArchiveMailboxActiveUserArchives,
        (int)ExchangeAccountStatus.PendingExportAllMailboxesActiveUserArchives];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var test = schedule.Flag("TEST_MODE");
        var processingDays = schedule.Number("REMOVE_PROCESSING_ARCHIVES_OLDER_THAN_DAYS", 7);
        var rows = new List<string?[]>();
        foreach (var org in schedule.Organizations(organizations, tasks, "ORGANIZATION_ID"))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var maxAge = organizations.GetOrganizationGeneralSettings(org.Id)?.MaxUsersArchivesAge ?? 0;
                var accounts = db.ExchangeAccountsArchives.Where(a => a.Account.ItemID == org.Id)
                    .Select(a => new { a.AccountID, a.Account.AccountName, a.Account.AccountStatus }).Distinct().ToList();
                foreach (var account in accounts)
                    foreach (var archive in organizations.GetExchangeAccountArchives(org.Id, account.AccountID))
                    {
                        var file = organizations.GetMailboxArchiveFileInfo(org.PackageId, org.Id, account.AccountID, archive.Id);
                        var reason = schedule.Flag("REMOVE_EMPTY_ARCHIVES") && file.IsEmpty ? "Empty"
                            : schedule.Flag("REMOVE_ARCHIVES_OLDER_THAN") && maxAge > 0 && archive.Date < DateTime.Now.AddDays(-maxAge) ? $"Older than {maxAge} days"
                            : schedule.Flag("REMOVE_PROCESSING_ARCHIVES") && Archiving.Contains(account.AccountStatus) && archive.Date < DateTime.Now.AddDays(-processingDays)
                                ? $"Still being made after {processingDays} days" : null;
                        if (reason == null)
                            continue;
                        rows.Add([org.Name, account.AccountName, archive.Name, archive.Date.ToString("yyyy-MM-dd"), reason, test ? "Test mode: kept" : Remove(schedule, org, account.AccountID, archive.Id, archive.Name)]);
                    }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The archives of {org.Name} were not read: {ex.Message}", $"ITEM_ID={org.Id}");
            }
        }
        if (schedule.Flag("IMPORT_ARCHIVER_FROM_BLOB") || schedule.Flag("IMPORT_ARCHIVER_FROM_STORE"))
            tasks.Write("Archives were not imported: this Enterprise Server keeps no record of archive files made elsewhere.");
        tasks.Write($"{rows.Count} archive(s) {(test ? "would be removed (test mode)" : "removed or tried")}.");
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Text("EMAIL_ADDRESS_TO_NOTIFY"), "RemoveUsersArchivesLetter",
            $"Users archives{(test ? " (test mode)" : "")}: {rows.Count}", ReportLetter.Table(["Organization", "Account", "Archive", "Date", "Reason", "Outcome"], rows));
        return Task.CompletedTask;
    }

    private string Remove(ScheduleInfo schedule, Organization org, int accountId, int archiveId, string name)
    {
        try
        {
            organizations.DeleteMailboxArchive(org.PackageId, org.Id, accountId, archiveId);
            return "Removed";
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, name, $"The archive {name} of {org.Name} was not removed: {ex.Message}", $"ITEM_ID={org.Id}");
            return $"Not removed: {ex.Message}";
        }
    }
}
