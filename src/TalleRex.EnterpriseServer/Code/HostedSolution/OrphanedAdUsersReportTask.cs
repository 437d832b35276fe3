using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution.Import;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_ORPHANED_AD_USERS_REPORT: the users that the directory holds under an organization's OU and the
/// panel doesn't (those that the import page would offer), of the organization ORG_ITEM_ID or of all (0), sent to
/// EMAIL_ADDRESS_TO_NOTIFY in the OrphanedAdUsersLetter.
/// </summary>
public class OrphanedAdUsersReportTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_ORPHANED_AD_USERS_REPORT";
    public static readonly string[] Parameters = ["ORG_ITEM_ID:Integer=0", "EMAIL_ADDRESS_TO_NOTIFY"];

    protected override Task Run(CancellationToken cancellation)
    {
        var rows = RowsOf(OrganizationsOf(Number("ORG_ITEM_ID")), org => Organizations.GetOrgDirectoryEntriesForImport(org.Id, 0, DirectoryEntryForImportFilter.UserAndMailboxes)
            .Select(e => new[] { org.Name, e.DisplayName, e.AccountName, e.UserPrincipalName, e.Path }), cancellation);
        Write($"{rows.Count} users are in the directory only: {string.Join(", ", rows.Select(r => r[2]))}.");
        SendReport(Value("EMAIL_ADDRESS_TO_NOTIFY"), "OrphanedAdUsersLetter", "Users in the directory that the panel doesn't hold",
            new Dictionary<string, string>(), ["Organization", "DisplayName", "AccountName", "UserPrincipalName", "Path"], rows);
        return Task.CompletedTask;
    }
}
