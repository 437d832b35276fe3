using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_ALERT_RULES_SYNC: the alert rules of the tenant of ORGANIZATION_ITEM_ID (0: of every
/// organization with Microsoft 365 settings that the space's owner reaches) are imported as the customer's alert
/// templates (<see cref="IAzureAlertsController.SyncAlertRulesFromAzure"/>); a letter to EMAIL_ADDRESS_TO_NOTIFY
/// (template AzureAlertRulesSyncTaskLetter) lists each organization with what was imported or why it failed.
/// </summary>
public class AzureAlertRulesSyncTask(IAzureAlertsController alerts, IOrganizationController orgs, IUserController users, ISystemController system,
    EnterpriseServerContext db, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_ALERT_RULES_SYNC";
    public static readonly string[] Parameters = ["ORGANIZATION_ITEM_ID:Integer=0", "EMAIL_ADDRESS_TO_NOTIFY"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var itemId = int.TryParse(schedule.Value("ORGANIZATION_ITEM_ID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        var organizations = itemId > 0
            ? [(itemId, orgs.GetOrganization(itemId)?.Name ?? itemId.ToString(CultureInfo.InvariantCulture))]
            : orgs.GetOrganizationsWithO365Settings(security.EffectiveUserId).Select(o => (o.Id, o.Name)).ToList();
        var rows = new List<object[]>();
        foreach (var (id, name) in organizations)
        {
            cancellation.ThrowIfCancellationRequested();
            string outcome;
            try
            {
                var result = alerts.SyncAlertRulesFromAzure(id);
                outcome = result.IsSuccess ? string.Join(", ", result.InfoMessages) : "Failed: " + string.Join(", ", result.ErrorCodes);
                if (!result.IsSuccess)
                    tasks.WriteWarning(Scheduler.Source, TaskId, name, $"The alert rules of {name} were not synchronized: {outcome}", null);
            }
            catch (Exception e)
            {
                outcome = "Failed: " + e.Message;
                tasks.WriteWarning(Scheduler.Source, TaskId, name, $"The alert rules of {name} were not synchronized: {e.Message}", null);
            }
            tasks.Write($"{name}: {outcome}");
            rows.Add([name, outcome]);
        }
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "AzureAlertRulesSyncTaskLetter",
            $"Azure alert rules synchronized: {rows.Count} organization(s)", ReportLetter.Table(["Organization", "Result"], rows));
    }
}
