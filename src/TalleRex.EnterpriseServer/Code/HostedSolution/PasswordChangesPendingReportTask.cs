using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_PASSWORD_CHANGES_PENDING_REPORT: the enabled users of the space's organizations whose password is
/// older than the domain's maximum age (the organization's own where the domain has none), as the directory tells,
/// sent to EMAIL in the PasswordChangesPandingReportLetter; an organization whose general settings turn the password
/// changes pending notifications on gets its own users at their address in the OrganizationPasswordChangesPandingReportLetter.
/// </summary>
public class PasswordChangesPendingReportTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_PASSWORD_CHANGES_PENDING_REPORT";
    public static readonly string[] Parameters = ["EMAIL"];

    private static readonly string[] Columns = ["Organization", "DisplayName", "UserPrincipalName", "PasswordSet", "PasswordExpired"];

    protected override Task Run(CancellationToken cancellation)
    {
        var organizations = OrganizationsOf();
        var rows = RowsOf(organizations, org => Directory(org)
            .GetOrganizationUsersWithExpiredPassword(org.OrganizationId, Organizations.GetOrganizationPasswordSettings(org.Id).MaxPasswordAge)
            .Select(u => new[] { org.Name, u.DisplayName, u.UserPrincipalName, Day(u.PasswordSetDateTime), Day(u.PasswordExpirationDateTime) }), cancellation);
        Write($"{rows.Count} users have a password change pending: {string.Join(", ", rows.Select(r => r[2]))}.");
        SendReport(Value("EMAIL"), "PasswordChangesPandingReportLetter", "Users whose password change is pending", new Dictionary<string, string>(), Columns, rows);
        foreach (var org in organizations)
        {
            var settings = OrganizationController.GetOrgSettings<OrganizationGeneralSettings>(Db, org.Id, OrganizationController.GeneralSettingsName);
            var own = rows.Where(r => r[0] == org.Name).ToList();
            if (settings is { EnablePasswordChangesPendingNotifications: true, PasswordChangesPendingEmail.Length: > 0 } && own.Count > 0)
                SendReport(settings.PasswordChangesPendingEmail, "OrganizationPasswordChangesPandingReportLetter", $"Users of {org.Name} whose password change is pending",
                    new Dictionary<string, string> { ["Organization"] = WebUtility.HtmlEncode(org.Name) }, Columns, own);
        }
        return Task.CompletedTask;
    }

    private static string Day(DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
}
