using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The Azure plan of an organization (the Partner Center product "DZH318Z0BPS6"): ordered through the provider, its id
/// kept in the organization's Azure settings, and the Azure subscriptions made inside it.
/// </summary>
public class AzurePlanSubscriptionsController : MicrosoftOnlineSatelliteBase, IAzurePlanSubscriptionsController
{
    internal const string AzurePlanOfferId = "DZH318Z0BPS6:0001";
    public const int ErrorNoTenant = -2735;
    public const int ErrorPlanExists = -2736;

    private readonly Tasks.ITaskManager _taskManager;
    private readonly System.ISystemController _system;

    public AzurePlanSubscriptionsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, System.ISystemController system) : base(db, security, orgs)
    {
        _taskManager = taskManager;
        _system = system;
    }

    private static ResultObject Failed(string code)
    {
        var result = new ResultObject { IsSuccess = false };
        result.AddError(code);
        return result;
    }

    /// <summary>Moves the organization to an Azure plan: its order, as a task whose result is 0 or a negative code.</summary>
    public int RunAzureTransitionToAzurePlanTask(int itemId)
    {
        var settings = O365Settings(itemId);
        if (settings.TenantId == null)
            return ErrorNoTenant;
        if (!string.IsNullOrEmpty(settings.OrganizationAzureSettings?.AzurePlanId))
            return ErrorPlanExists;
        using (_taskManager.StartTask(AuditSource, "TRANSITION_TO_AZURE_PLAN", itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture)))
        {
            var ordered = OrderNewAzurePlan(itemId, Security.UserId);
            var organization = OrgItem(itemId).ItemName;
            Users.UserTaskLetter.Send(Db, _system, _taskManager, Security.UserId, "AzureTransitionToAzurePlanLetter",
                $"{organization}: {(ordered.IsSuccess ? "moved to an Azure plan" : "not moved to an Azure plan")}", ["Organization", "Result"],
                [[organization, ordered.IsSuccess ? "done" : string.Join(", ", ordered.ErrorCodes)]], new Dictionary<string, string?> { ["Organization"] = organization });
            return ordered.IsSuccess ? 0 : ErrorNoTenant;
        }
    }

    /// <summary>One Azure plan a tenant: ordered, then the plan subscription that the tenant reports is kept as its id.</summary>
    public ResultObject OrderNewAzurePlan(int itemId, int userId)
    {
        if (userId > 0)
            Security.CheckUserAccess(Db, userId);
        var settings = O365Settings(itemId);
        if (settings.TenantId == null)
            return Failed("O365_TENANT_NOT_SET");
        if (!string.IsNullOrEmpty(settings.OrganizationAzureSettings?.AzurePlanId))
            return Failed("AZURE_PLAN_EXISTS");
        var proxy = Proxy(itemId);
        proxy.CreatMosOrder(settings, new O365Offer(AzurePlanOfferId) { DisplayName = "Azure plan" }, 1);
        var plan = (proxy.GetMosSubscriptionsSimplify(settings, true) ?? [])
            .FirstOrDefault(s => O365Offer.IsAzureOffer(s.OfferId) && !(s.OfferId ?? "").StartsWith("MS-AZR-", StringComparison.OrdinalIgnoreCase));
        settings.OrganizationAzureSettings ??= new TalleRex.Providers.Base.HostedSolution.OrganizationAzureSettings();
        settings.OrganizationAzureSettings.AzurePlanId = plan?.Id.ToString()!;
        settings.OrganizationAzureSettings.MosSubscriptionState = plan?.State ?? MosSubscriptionState.Unknown;
        Orgs.UpdateOrganizationO365Settings(itemId, settings);
        _taskManager.WriteInfo(AuditSource, "ORDER_AZURE_PLAN", settings.TenantId.ToString()!, $"ItemId: {itemId}, Plan: {plan?.Id}");
        return new ResultObject { IsSuccess = true, AdditionalInfo = plan?.Id.ToString()! };
    }

    public PartnerSubscription[] GetCustomerAzurePlanSubscriptionsById(int itemId, string azurePlanSubscriptionId)
    {
        var tenant = TenantId(itemId);
        var planId = string.IsNullOrEmpty(azurePlanSubscriptionId) ? O365Settings(itemId).OrganizationAzureSettings?.AzurePlanId : azurePlanSubscriptionId;
        if (string.IsNullOrEmpty(planId))
            return [];
        return Proxy(itemId).GetAzurePlanSubscriptionsFullInfo(tenant, planId) ?? [];
    }

    /// <summary>A subscription in the organization's Azure plan; its id is added to the plan's subscriptions kept.</summary>
    public Task<NewCreatedSubscription?> CreateSubscriptionInAzurePlan(int orgItemId, string subscriptionFriendlyName, string aliasForNewSubscription)
    {
        if (string.IsNullOrWhiteSpace(subscriptionFriendlyName))
            throw new ArgumentException("A subscription name is required.", nameof(subscriptionFriendlyName));
        var settings = O365Settings(orgItemId);
        if (string.IsNullOrEmpty(settings.OrganizationAzureSettings?.AzurePlanId))
            throw new InvalidOperationException($"Organization {orgItemId} has no Azure plan.");
        var created = Proxy(orgItemId).CreateSubscriptionInAzurePlan(settings, subscriptionFriendlyName.Trim(), aliasForNewSubscription);
        if (created != null && !string.IsNullOrEmpty(created.Id))
        {
            var azure = settings.OrganizationAzureSettings!;
            azure.SubscriptionsIds = (azure.SubscriptionsIds ?? []).Append(created.Id).Distinct().ToArray();
            Orgs.UpdateOrganizationO365Settings(orgItemId, settings);
        }
        return Task.FromResult<NewCreatedSubscription?>(created);
    }
}
