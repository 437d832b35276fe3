using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_INACTIVE_USER_NOTIFICATION: the users of the space's organizations that have not signed in for
/// INACTIVITY_PERIOD days (or never), by the directory's last logon, leaving out the accounts excluded from the
/// inactive users report and those that the panel doesn't hold; sent to EMAIL_ADDRESSES_TO_NOTIFY in the
/// InactiveUserAdminNotificationLetter; an organization whose general settings turn inactive users notifications on gets
/// its own users at the address they name, in the InactiveUserNotificationLetter.
/// </summary>
public class InactiveUserNotificationTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_INACTIVE_USER_NOTIFICATION";
    public static readonly string[] Parameters = ["INACTIVITY_PERIOD:Integer=0", "EMAIL_ADDRESSES_TO_NOTIFY"];

    private static readonly string[] Columns = ["Organization", "DisplayName", "UserPrincipalName", "LastLogon"];

    protected override Task Run(CancellationToken cancellation)
    {
        var days = Number("INACTIVITY_PERIOD");
        var since = DateTimeOffset.Now.AddDays(-days);
        IEnumerable<string[]> Inactive(Organization org)
        {
            var accounts = Accounts(org);
            return Directory(org).GetOrganizationUserLastLogons(org.OrganizationId)
                .Where(u => (u.LastLogonDate == null || u.LastLogonDate < since) && accounts.TryGetValue(u.SamAccountName ?? "", out var a) && !a.ExcludedFromIUReport)
                .Select(u => new[] { org.Name, accounts[u.SamAccountName].DisplayName ?? u.SamAccountName, u.UserPrincipalName, u.LastLogonDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "never" });
        }
        var rows = new List<string[]>();
        foreach (var org in OrganizationsOf())
        {
            var own = RowsOf([org], Inactive, cancellation);
            rows.AddRange(own);
            var settings = Organizations.GetOrganizationGeneralSettings(org.Id);
            if (settings?.EnableInactiveUsersNotifications == true && !string.IsNullOrWhiteSpace(settings.EnableInactiveUsersEmail) && own.Count > 0)
                SendReport(settings.EnableInactiveUsersEmail, "InactiveUserNotificationLetter", $"{org.Name}: users inactive for {days} days",
                    new Dictionary<string, string> { ["InactivityPeriod"] = days.ToString(CultureInfo.InvariantCulture), ["Organization"] = org.Name }, Columns, own);
        }
        Write($"{rows.Count} users have not signed in for {days} days: {string.Join(", ", rows.Select(r => r[2]))}.");
        SendReport(Value("EMAIL_ADDRESSES_TO_NOTIFY"), "InactiveUserAdminNotificationLetter", $"Users inactive for {days} days",
            new Dictionary<string, string> { ["InactivityPeriod"] = days.ToString(CultureInfo.InvariantCulture) }, Columns, rows);
        return Task.CompletedTask;
    }
}
