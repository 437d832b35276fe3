using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.RemoteDesktopServices;

/// <summary>
/// SCHEDULE_TASK_RDS_LOCAL_ADMINS_REPORT: the local administrators of each RDS collection of the space's
/// organizations, as the collection's local admins page reads them from its hosts, sent to EMAIL under SUBJECT; an
/// organization whose hosts fail is a warning.
/// </summary>
public class RdsLocalAdminsReportTask(IRemoteDesktopServicesController rds, IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_RDS_LOCAL_ADMINS_REPORT";
    public static readonly string[] Parameters = ["EMAIL", "SUBJECT"];

    protected override Task Run(CancellationToken cancellation)
    {
        var rows = RowsOf(OrganizationsOf(), org => rds.GetOrganizationRdsCollections(org.Id).SelectMany(collection => rds.GetRdsCollectionLocalAdmins(collection.Id)
            .GetAwaiter().GetResult().Select(u => new[] { org.Name, collection.Name, u.DisplayName, u.UserPrincipalName })), cancellation);
        Write($"{rows.Count} local administrators of RDS collections: {string.Join(", ", rows.Select(r => r[3]))}.");
        var subject = Value("SUBJECT");
        SendReport(Value("EMAIL"), "RdsLocalAdminsReport", string.IsNullOrEmpty(subject) ? "RDS local administrators" : subject,
            new Dictionary<string, string>(), ["Organization", "Collection", "DisplayName", "UserPrincipalName"], rows);
        return Task.CompletedTask;
    }
}
