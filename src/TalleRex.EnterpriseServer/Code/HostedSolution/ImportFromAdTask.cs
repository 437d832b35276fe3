using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution.Import;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_IMPORT_FROM_AD: the users and groups of the directory under the organization's OU (the OU of the
/// location when LOCATION_ID names one) that the panel doesn't hold yet are taken into the organization at that
/// location, as the import page does; an organization that the schedule's space doesn't hold stops the run.
/// </summary>
public class ImportFromAdTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_IMPORT_FROM_AD";
    public static readonly string[] Parameters = ["ORGANIZATION_ID", "LOCATION_ID:Integer=0"];

    protected override Task Run(CancellationToken cancellation)
    {
        var organizationId = Value("ORGANIZATION_ID");
        var locationId = Number("LOCATION_ID");
        var org = OrganizationsOf().FirstOrDefault(o => o.OrganizationId == organizationId)
            ?? throw new InvalidOperationException($"The space has no organization '{organizationId}'.");
        var entries = Organizations.GetOrgDirectoryEntriesForImport(org.Id, locationId, DirectoryEntryForImportFilter.All);
        Write($"{entries.Length} directory entries of {org.Name} are not in the panel yet: {string.Join(", ", entries.Select(e => e.AccountName))}.");
        if (entries.Length == 0)
            return Task.CompletedTask;
        var imported = Organizations.ImportDirectoryEntries(org.Id, entries.ToList(), locationId, 0);
        if (imported < 0)
            throw new InvalidOperationException($"The import into {org.Name} was refused ({imported}).");
        Write($"{imported} of them were imported into {org.Name}.");
        return Task.CompletedTask;
    }
}
