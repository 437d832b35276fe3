using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_ORGANIZATION_USERS_REPORT (also the users page's "send report"): the users of the organization that
/// ORGANIZATION_ID names, with the users list's file, sent to EMAIL in the OrganizationUsersReportSummaryLetter.
/// </summary>
public class OrganizationUsersReportTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_ORGANIZATION_USERS_REPORT";
    public static readonly string[] Parameters = ["EMAIL", "ORGANIZATION_ID", "REMOVE_SCHEDULE_AFTER_EXECUTION:Boolean=false"];

    protected override async Task Run(CancellationToken cancellation)
    {
        var organizationId = Value("ORGANIZATION_ID");
        var org = OrganizationsOf().FirstOrDefault(o => o.OrganizationId == organizationId)
            ?? throw new InvalidOperationException($"The space has no organization '{organizationId}'.");
        var users = await Organizations.GetOrganizationUsersPaged(org.Id, null!, null!, null!, 0, 0, 0, 0, null!, null!);
        SendLetter(Value("EMAIL"), "OrganizationUsersReportSummaryLetter", $"Users of {org.Name}",
            new Dictionary<string, string> { ["OrganizationName"] = org.Name, ["OrganizationId"] = org.OrganizationId },
            users.PageUsers.Select(u => $"{u.DisplayName} | {u.UserPrincipalName}{(u.Disabled ? " | disabled" : "")}").ToList(), await Organizations.GetUsersListFile(org.Id));
    }
}
