using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_GENERATE_MISSING_MANAGERS: the users of the space's organizations that have no manager in the
/// directory, leaving out those excluded from the users-without-manager report, sent to EMAIL_ADDRESS_TO_NOTIFY in
/// the GenerateMissingManagers letter.
/// </summary>
public class GenerateMissingManagersTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_GENERATE_MISSING_MANAGERS";
    public static readonly string[] Parameters = ["EMAIL_ADDRESS_TO_NOTIFY"];

    protected override Task Run(CancellationToken cancellation)
    {
        var rows = RowsOf(OrganizationsOf(), org => Organizations.GetUsersGeneralSettings(org.Id, Db.ExchangeAccounts
                .Where(a => a.ItemID == org.Id && a.AccountType == (int)ExchangeAccountType.User && !a.ExcludeFromUsersWithoutManagerReport).Select(a => a.AccountID).ToArray())
            .Where(u => u.Manager == null).Select(u => new[] { org.Name, u.DisplayName, u.UserPrincipalName, u.Department ?? "", u.JobTitle ?? "" }), cancellation);
        Write($"{rows.Count} users have no manager: {string.Join(", ", rows.Select(r => r[2]))}.");
        SendReport(Value("EMAIL_ADDRESS_TO_NOTIFY"), "GenerateMissingManagers", "Users without a manager",
            new Dictionary<string, string>(), ["Organization", "DisplayName", "UserPrincipalName", "Department", "JobTitle"], rows);
        return Task.CompletedTask;
    }
}
