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
using TalleRex.Providers.Base.Common.Enums;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of the two kinds that the AzureBudget panel serves: SCHEDULE_TASK_AZURE_CHECK_BUDGET_EXCEED and
/// SCHEDULE_TASK_AZURE_CHECK_REACHED_WARNING_PERCENTAGE. For the organization CUSTOMER_ITEM_ID (0: each organization with
/// Microsoft 365 settings that the space's owner reaches) the Azure cost of the billing period so far
/// (<see cref="IMicrosoftOnlineServicesController.GetTenantAzureCosts"/>) is held against the organization's budget (else
/// the Azure policy's default budget); over it (or over the policy's warning percentage of it) the customer's budget
/// alert address gets a letter (AzureBudgetExceedLetter / AzureBudgetWarningLetter) unless the organization turned
/// these alerts off, and with NOTIFY_ON_ADMIN so do ADMIN_EMAIL_ADDRESSES_TO_NOTIFY.
/// </summary>
public class AzureBudgetTask(IMicrosoftOnlineServicesController msol, IOrganizationController orgs, IUserController users, ISystemController system,
    EnterpriseServerContext db, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string ExceedTaskId = "SCHEDULE_TASK_AZURE_CHECK_BUDGET_EXCEED";
    public const string WarningTaskId = "SCHEDULE_TASK_AZURE_CHECK_REACHED_WARNING_PERCENTAGE";
    public static readonly string[] Parameters = ["CUSTOMER_ITEM_ID:Integer=0", "NOTIFY_ON_ADMIN:Boolean=true", "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var exceed = schedule.TaskId == ExceedTaskId;
        var itemId = int.TryParse(schedule.Value("CUSTOMER_ITEM_ID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        var policy = new AzurePolicy(users.GetUserSettings(security.EffectiveUserId, UserSettings.AZURE_POLICY));
        var percentage = exceed ? 100 : policy.WarningPercentage;
        var (template, word) = exceed ? ("AzureBudgetExceedLetter", "exceeds") : ("AzureBudgetWarningLetter", $"reached {percentage}% of");
                var organizations = itemId > 0 ? [orgs.GetOrganization(itemId)] : orgs.GetOrganizationsWithO365Settings(security.EffectiveUserId);
        var (from, to) = AzureSystemwideLimitWarningTask.BillingPeriod(policy);
        var rows = new List<object[]>();
        foreach (var org in organizations)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var azure = orgs.GetOrganizationO365Settings(org.Id)?.OrganizationAzureSettings;
                var budget = (decimal?)azure?.Budget ?? policy.DefaultBudget;
                if (budget <= 0 || percentage <= 0)
                {
                    tasks.Write($"{org.Name}: no budget.");
                    continue;
                }
                var costs = msol.GetTenantAzureCosts(org.Id, from, to, null!, null!, false, false);
                var cost = costs?.TotalCost ?? 0;
                tasks.Write($"{org.Name}: {cost:0.00} of the budget {budget:0.00}.");
                if (cost * 100 < budget * percentage)
                    continue;
                var row = new object[] { org.Name, budget.ToString("0.00", CultureInfo.InvariantCulture), cost.ToString("0.00", CultureInfo.InvariantCulture), costs?.Currency ?? "" };
                rows.Add(row);
                var alert = exceed ? azure?.SendBudgetExceedAlert : azure?.SendBudgetWarningAlert;
                if (azure != null && !azure.DisableBudgetNotifications && alert != AlertSetting.No && !string.IsNullOrWhiteSpace(azure.BudgetAlertEmail))
                    ReportLetter.Send(db, system, users, security, tasks, schedule, azure.BudgetAlertEmail, template, $"The Azure cost of {org.Name} {word} its budget", ReportLetter.Table(["Organization", "Budget", "Cost", "Currency"], [row]),
                        new Dictionary<string, string> { ["Organization"] = org.Name, ["Budget"] = (string)row[1], ["Cost"] = (string)row[2] });
            }
            catch (Exception e)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The Azure budget of {org.Name} was not checked: {e.Message}", null);
            }
        }
        if (bool.TryParse(schedule.Value("NOTIFY_ON_ADMIN"), out var admin) && admin && rows.Count > 0)
            ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Value("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"), template, $"Azure budgets: {rows.Count} organization(s) {word} the budget",
                ReportLetter.Table(["Organization", "Budget", "Cost", "Currency"], rows));
    }
}
