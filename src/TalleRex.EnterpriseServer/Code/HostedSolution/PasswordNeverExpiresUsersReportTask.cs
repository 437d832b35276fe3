using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_USERS_PASSWORD_NEVER_EXPIRES_REPORT: the users of the space's organizations whose password never expires
/// in the directory, sent to EMAIL_ADDRESSES_TO_NOTIFY in the PasswordNeverExpiresUsersReportTaskLetter.
/// </summary>
public class PasswordNeverExpiresUsersReportTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_USERS_PASSWORD_NEVER_EXPIRES_REPORT";
    public static readonly string[] Parameters = ["EMAIL_ADDRESSES_TO_NOTIFY"];

    protected override Task Run(CancellationToken cancellation)
    {
        var rows = RowsOf(OrganizationsOf(), org =>
        {
            var accounts = Accounts(org);
            return Directory(org).GetOrganizationPasswordNeverExpiresAccounts(org.OrganizationId).Select(name => accounts.TryGetValue(name, out var a)
                ? new[] { org.Name, a.DisplayName ?? name, name, a.UserPrincipalName ?? "" } : [org.Name, name, name, "(not in the panel)"]);
        }, cancellation);
        Write($"{rows.Count} users' passwords never expire: {string.Join(", ", rows.Select(r => r[2]))}.");
        SendReport(Value("EMAIL_ADDRESSES_TO_NOTIFY"), "PasswordNeverExpiresUsersReportTaskLetter", "Users whose password never expires",
            new Dictionary<string, string>(), ["Organization", "DisplayName", "AccountName", "UserPrincipalName"], rows);
        return Task.CompletedTask;
    }
}
