using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_CHECK_SYSTEMWIDE_LIMIT_WARNING_PERCENTAGE: the Azure cost of the billing period so far of
/// every organization with Microsoft 365 settings (<see cref="IMicrosoftOnlineServicesController.GetTenantAzureCosts"/>),
/// added up and held against the Azure policy's system-wide limit; once it reaches the policy's warning percentage of
/// it, ADMIN_EMAIL_ADDRESSES_TO_NOTIFY get a letter (AzureSystemwideLimitWarningLetter) of each organization's cost.
/// </summary>
public class AzureSystemwideLimitWarningTask(IMicrosoftOnlineServicesController msol, IOrganizationController orgs, IUserController users, ISystemController system,
    EnterpriseServerContext db, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_CHECK_SYSTEMWIDE_LIMIT_WARNING_PERCENTAGE";
    public static readonly string[] Parameters = ["ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"];

    /// <summary>The billing period that today falls in: from the policy's start day (the 1st when none) to today.</summary>
    internal static (DateTime From, DateTime To) BillingPeriod(AzurePolicy policy)
    {
        var today = DateTime.UtcNow.Date;
        var day = Math.Clamp(policy.AzureBillingPeriodStartDay, 1, 28);
        var from = new DateTime(today.Year, today.Month, day, 0, 0, 0, DateTimeKind.Utc);
        return (from > today ? from.AddMonths(-1) : from, today.AddDays(1));
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var policy = new AzurePolicy(users.GetUserSettings(security.EffectiveUserId, UserSettings.AZURE_POLICY));
        if (policy.SystemwideLimitPolicy <= 0 || policy.WarningPercentage <= 0)
        {
            tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, "The Azure policy sets no system-wide limit or warning percentage: nothing to check.", null);
            return;
        }
        var (from, to) = BillingPeriod(policy);
        var rows = new List<object[]>();
        var total = 0m;
        foreach (var org in orgs.GetOrganizationsWithO365Settings(security.EffectiveUserId))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var cost = msol.GetTenantAzureCosts(org.Id, from, to, null!, null!, false, false)?.TotalCost ?? 0;
                total += cost;
                rows.Add([org.Name, cost.ToString("0.00", CultureInfo.InvariantCulture)]);
            }
            catch (Exception e)
            {
                tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The Azure cost of {org.Name} was not read: {e.Message}", null);
            }
        }
        tasks.Write($"{rows.Count} organization(s): {total:0.00} of the system-wide limit {policy.SystemwideLimitPolicy}.");
        if (total * 100 < (decimal)policy.SystemwideLimitPolicy * policy.WarningPercentage)
            return;
        rows.Add(["Total", total.ToString("0.00", CultureInfo.InvariantCulture)]);
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY")?.ParameterValue,
            "AzureSystemwideLimitWarningLetter", $"Azure cost {total:0.00} reached {policy.WarningPercentage}% of the system-wide limit {policy.SystemwideLimitPolicy}",
            ReportLetter.Table(["Organization", "Cost"], rows));
    }
}
