using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_PASSWORD_CHANGES_PENDING_REPORT: the enabled users of the space's organizations whose password is
/// older than the domain's maximum age (the organization's own where the domain has none), as the directory tells,
/// sent to EMAIL in the PasswordChangesPandingReportLetter.
/// </summary>
public class PasswordChangesPendingReportTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_PASSWORD_CHANGES_PENDING_REPORT";
    public static readonly string[] Parameters = ["EMAIL"];

    protected override Task Run(CancellationToken cancellation)
    {
        var rows = RowsOf(OrganizationsOf(), org => Directory(org)
            .GetOrganizationUsersWithExpiredPassword(org.OrganizationId, Organizations.GetOrganizationPasswordSettings(org.Id).MaxPasswordAge)
            .Select(u => new[] { org.Name, u.DisplayName, u.UserPrincipalName, Day(u.PasswordSetDateTime), Day(u.PasswordExpirationDateTime) }), cancellation);
        Write($"{rows.Count} users have a password change pending: {string.Join(", ", rows.Select(r => r[2]))}.");
        SendReport(Value("EMAIL"), "PasswordChangesPandingReportLetter", "Users whose password change is pending",
            new Dictionary<string, string>(), ["Organization", "DisplayName", "UserPrincipalName", "PasswordSet", "PasswordExpired"], rows);
        return Task.CompletedTask;
    }

    private static string Day(DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
}
