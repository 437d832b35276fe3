using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.SharePoint;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The work of SCHEDULE_TASK_HOSTED_SOLUTION_REPORT: for the organizations of the schedule's space and the spaces
/// below it, the sections that the panel ticks: ORGANIZATION_REPORT (each organization's users, mailboxes, domains and
/// disk space against what its space allots), EXCHANGE_REPORT (each mailbox's items, size and last logon, from the
/// Exchange server) and SHAREPOINT_REPORT (the spaces' SharePoint sites), in a letter to EMAIL (template
/// HostedSoluitonReportSummaryLetter). An organization whose Exchange server doesn't answer is a warning.
/// </summary>
public class HostedSolutionReportTask(IOrganizationController organizations, IExchangeServerController exchange, ISharePointServerController sharePoint,
    ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_HOSTED_SOLUTION_REPORT";
    public static readonly string[] Parameters = ["EMAIL", "EXCHANGE_REPORT:Boolean", "SHAREPOINT_REPORT:Boolean", "ORGANIZATION_REPORT:Boolean"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var orgs = organizations.GetOrganizations(schedule.PackageId, true);
        var report = new StringBuilder();
        if (schedule.Flag("ORGANIZATION_REPORT"))
        {
            var rows = orgs.Select(o => (o, s: organizations.GetOrganizationStatistics(o.Id))).Select(x => new object?[]
            {
                x.o.OrganizationId, x.o.Name, $"{x.s.CreatedUsersCurrentOrganization} / {Limit(x.s.AllocatedUsers)}", $"{x.s.CreatedMailboxesCurrentOrganization} / {Limit(x.s.AllocatedMailboxes)}",
                $"{x.s.CreatedDomainsCurrentOrganization} / {Limit(x.s.AllocatedDomains)}", $"{x.s.UsedDiskSpaceCurrentOrganization} / {Limit(x.s.AllocatedDiskSpace)}",
            });
            report.Append("<h3>Organizations</h3>").Append(ReportLetter.Table(["Organization", "Name", "Users", "Mailboxes", "Domains", "Disk space (MB)"], rows));
        }
        if (schedule.Flag("EXCHANGE_REPORT"))
        {
            var rows = new List<object?[]>();
            foreach (var org in orgs)
            {
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    rows.AddRange(exchange.GetMailboxesStatistics(org.Id).Select(m => new object?[] { org.OrganizationId, m.ItemName, m.TotalItems, m.TotalSizeMB, m.LastLogon == default ? "" : m.LastLogon.ToString("g", CultureInfo.InvariantCulture) }));
                }
                catch (Exception ex)
                {
                    tasks.WriteWarning(Scheduler.Source, TaskId, org.OrganizationId, $"The mailboxes of {org.OrganizationId} were not read: {ex.Message}", null);
                }
            }
            report.Append("<h3>Exchange mailboxes</h3>").Append(ReportLetter.Table(["Organization", "Mailbox", "Items", "Size (MB)", "Last logon"], rows));
        }
        if (schedule.Flag("SHAREPOINT_REPORT"))
        {
            var sites = sharePoint.GetSharePointSites(schedule.PackageId, true);
            report.Append("<h3>SharePoint sites</h3>").Append(ReportLetter.Table(["Site", "Space"], sites.Select(s => new object?[] { s.Name, s.PackageId })));
        }
        tasks.Write($"{orgs.Count} organization(s) reported.");
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Value("EMAIL"), "HostedSoluitonReportSummaryLetter",
            $"Hosted solution report: {orgs.Count} organization(s)", report.ToString());
    }

    private static string Limit(int value) => value < 0 ? "Unlimited" : value.ToString(CultureInfo.InvariantCulture);
}
