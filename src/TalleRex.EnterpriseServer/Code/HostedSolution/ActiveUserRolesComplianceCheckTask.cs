using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.HostedSolution.UserRoles;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// ACTIVE_USER_ROLES_COMPLIANCE_CHECK: the users that hold user roles, in the organization ORGANIZATION_ID (its item)
/// or in all (0), checked against their roles as the users list's compliance check does; those that differ, or could
/// not be checked, are sent to EMAIL (else the notification groups).
/// </summary>
public class ActiveUserRolesComplianceCheckTask(IUserRolesController roles, IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "ACTIVE_USER_ROLES_COMPLIANCE_CHECK";
    public static readonly string[] Parameters = ["EMAIL", "ORGANIZATION_ID:Integer=0"];

    protected override async Task Run(CancellationToken cancellation)
    {
        var rows = new List<string[]>();
        var checkedUsers = 0;
        foreach (var org in OrganizationsOf(Number("ORGANIZATION_ID")))
        {
            cancellation.ThrowIfCancellationRequested();
            var summary = await roles.CheckUserRolesComplianceBulk(org.Id, roles.GetUsersWithUserRoleIds(org.Id).ToList());
            checkedUsers += summary.Checked;
            rows.AddRange(summary.Users.Where(u => u.IssueCount > 0 || u.Error != null)
                .Select(u => new[] { org.Name, u.DisplayName ?? u.AccountId.ToString(), u.UserPrincipalName ?? "", u.IssueCount.ToString(), u.WarningCount.ToString(), u.Error ?? "" }));
        }
        Write($"{checkedUsers} users with roles were checked; {rows.Count} differ from their roles: {string.Join(", ", rows.Select(r => r[1]))}.");
        SendReport(Value("EMAIL"), "ActiveUserRolesComplianceReportLetter", "Users that differ from their user roles",
            new Dictionary<string, string>(), ["Organization", "DisplayName", "UserPrincipalName", "Issues", "Warnings", "Error"], rows);
    }
}
