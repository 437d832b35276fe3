using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_ADVISOR_RECOMMENDATIONS: the Azure Advisor recommendations of each organization with
/// Microsoft 365 settings that the space's owner reaches (<see cref="IMicrosoftOnlineServicesController.GetTenantAdvisorRecommendations"/>,
/// every category); with ADMIN_MODE one letter of all of them to EMAIL_ADDRESS_TO_NOTIFY, with CUSTOMER_MODE a letter
/// of its own organization's to each customer that asks for it in its Azure settings (to its advisor report address, else the customer's) (template AzureAdvisorRecommendationsLetter).
/// </summary>
public class AzureAdvisorRecommendationsTask(IMicrosoftOnlineServicesController msol, IOrganizationController orgs, IUserController users,
    ISystemController system, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_ADVISOR_RECOMMENDATIONS";
    public static readonly string[] Parameters = ["ADMIN_MODE:Boolean=false", "CUSTOMER_MODE:Boolean=false", "EMAIL_ADDRESS_TO_NOTIFY"];
    private static readonly string[] Header = ["Organization", "Category", "Impact", "Resource", "Problem", "Solution", "Annual savings"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
                var all = new List<object?[]>();
        foreach (var org in orgs.GetOrganizationsWithO365Settings(security.EffectiveUserId))
        {
            cancellation.ThrowIfCancellationRequested();
            List<object?[]> rows;
            try
            {
                rows = msol.GetTenantAdvisorRecommendations(org.Id, null!)
                    .Select(r => new object?[] { org.Name, r.Category, r.Impact, r.ImpactedValue, r.Problem, r.Solution,
                        r.AnnualSavingsAmount == null ? "" : $"{r.AnnualSavingsAmount:0.00} {r.SavingsCurrency}" }).ToList();
            }
            catch (Exception e)
            {
                tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The recommendations of {org.Name} were not read: {e.Message}", null);
                continue;
            }
            tasks.Write($"{org.Name}: {rows.Count} recommendation(s).");
            all.AddRange(rows);
            var azure = orgs.GetOrganizationO365Settings(org.Id)?.OrganizationAzureSettings;
            var customer = string.IsNullOrWhiteSpace(azure?.AdvisorReportEmail)
                ? users.GetUserById(db.Packages.Where(p => p.PackageID == org.PackageId).Select(p => p.UserID).FirstOrDefault())?.Email : azure.AdvisorReportEmail;
            if (schedule.Flag("CUSTOMER_MODE") && azure?.IsSendAzureAdvisorReportToCustomer == true && rows.Count > 0 && !string.IsNullOrWhiteSpace(customer))
                ReportLetter.Send(db, system, users, security, tasks, schedule, customer, "AzureAdvisorRecommendationsLetter", $"Azure Advisor recommendations of {org.Name}: {rows.Count}", ReportLetter.Table(Header, rows));
        }
        if (schedule.Flag("ADMIN_MODE"))
            ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "AzureAdvisorRecommendationsLetter",
                $"Azure Advisor recommendations: {all.Count}", ReportLetter.Table(Header, all));
    }
}
