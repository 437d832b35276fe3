using TalleRex.Providers.Base.Common.Enums;
using TalleRex.Providers.Base.MicrosoftOnlineServices;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The Azure plan of an organization's tenant: its subscriptions, state, budget and the reports
/// and alerts sent about it.
/// </summary>
public class OrganizationAzureSettings
{
    public string AzurePlanId { get; set; }
    public string[] SubscriptionsIds { get; set; }
    public MosSubscriptionState MosSubscriptionState { get; set; }
    public DateTime? SuspendDateTime { get; set; }
    public int? Budget { get; set; }
    public string BudgetAlertEmail { get; set; }
    public bool DisableBudgetNotifications { get; set; }
    public AlertSetting SendBudgetWarningAlert { get; set; }
    public AlertSetting SendBudgetExceedAlert { get; set; }
    public bool SendConsumptionReport { get; set; }
    public bool IsSendAzureAdvisorReportToCustomer { get; set; }
    public string AdvisorReportEmail { get; set; }
    public bool DomainServiceCreatePending { get; set; }
    public bool DomainServiceRemovePending { get; set; }
}
