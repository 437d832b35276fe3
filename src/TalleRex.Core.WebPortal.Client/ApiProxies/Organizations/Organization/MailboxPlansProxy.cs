/*
 * Implements IMailboxPlansController on the client by sending each call to the inherited Post
 * method, with a fixed route under Organizations/Organization/MailboxPlans and the method's
 * arguments as the payload. Each operation comes as a pair of overloads. One takes only the
 * business arguments. The other also passes a nullable CancellationToken and a TimeSpan timeout to
 * Post unchanged. This class adds no state of its own beyond what its constructor hands to
 * ProxyBase.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// The injected IHttpClientFactory and NavigationManager go straight to ProxyBase, so this class
/// only chooses the route and the payload shape for each interface member.
/// </summary>
public class MailboxPlansProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IMailboxPlansController>(httpClientFactory, navigationManager),
        IMailboxPlansController
{
    public async Task<ExchangeMailboxPlanUi[]?> GetExchangeMailboxPlans(int? itemId)
    {
        // The item id is sent on its own rather than inside an object, so the payload is the bare
        // nullable value and may be null.
        return await Post<ExchangeMailboxPlanUi[]>("Organizations/Organization/MailboxPlans/GetExchangeMailboxPlans", itemId);
    }

    public async Task<ExchangeMailboxPlanUi[]?> GetExchangeMailboxPlans(int? itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeMailboxPlanUi[]>("Organizations/Organization/MailboxPlans/GetExchangeMailboxPlans", itemId, cancellationToken, timeout);
    }

    public async Task<int> AddExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan)
    {
        // An anonymous object takes its member names from the variables, so here the members are
        // itemId and plan, and renaming either parameter renames what is sent. The new plan's int
        // comes back from Post<int>.
        return await Post<int>("Organizations/Organization/MailboxPlans/AddExchangeMailboxPlan", new { itemId, plan });
    }

    public async Task<int> AddExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/MailboxPlans/AddExchangeMailboxPlan", new { itemId, plan }, cancellationToken, timeout);
    }

    /// <summary>
    /// Getting and deleting a single plan send the same { itemId, planId } shape. They differ only
    /// in route and in whether a result is read back.
    /// </summary>
    public async Task<ExchangeMailboxPlanUi?> GetExchangeMailboxPlan(int? itemId, int planId)
    {
        return await Post<ExchangeMailboxPlanUi?>("Organizations/Organization/MailboxPlans/GetExchangeMailboxPlan", new { itemId, planId });
    }

    public async Task<ExchangeMailboxPlanUi?> GetExchangeMailboxPlan(int? itemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeMailboxPlanUi?>("Organizations/Organization/MailboxPlans/GetExchangeMailboxPlan", new { itemId, planId }, cancellationToken, timeout);
    }

    public async Task DeleteExchangeMailboxPlan(int? itemId, int planId)
    {
        // The non-generic Post is awaited for completion only, and no value is read back.
        await Post("Organizations/Organization/MailboxPlans/DeleteExchangeMailboxPlan", new { itemId, planId });
    }

    public async Task DeleteExchangeMailboxPlan(int? itemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxPlans/DeleteExchangeMailboxPlan", new { itemId, planId }, cancellationToken, timeout);
    }

    public async Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId)
    {
        // Unlike the other plan calls, no item id is sent here. The payload holds only the source
        // and destination plan ids.
        await Post("Organizations/Organization/MailboxPlans/RestampMailboxes", new { sourceMailboxPlanId, destinationMailboxPlanId });
    }

    public async Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxPlans/RestampMailboxes", new { sourceMailboxPlanId, destinationMailboxPlanId }, cancellationToken, timeout);
    }

    public async Task SetOrganizationDefaultExchangeMailboxPlan(int? itemId, int planId)
    {
        await Post("Organizations/Organization/MailboxPlans/SetOrganizationDefaultExchangeMailboxPlan", new { itemId, planId });
    }

    public async Task SetOrganizationDefaultExchangeMailboxPlan(int? itemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxPlans/SetOrganizationDefaultExchangeMailboxPlan", new { itemId, planId }, cancellationToken, timeout);
    }

    public async Task UpdateExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan)
    {
        await Post("Organizations/Organization/MailboxPlans/UpdateExchangeMailboxPlan", new { itemId, plan });
    }

    public async Task UpdateExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxPlans/UpdateExchangeMailboxPlan", new { itemId, plan }, cancellationToken, timeout);
    }
    
    /// <summary>
    /// Differs from RestampMailboxes by adding orgItemId and by naming the plan members
    /// sourcePlanId and targetPlanId.
    /// </summary>
    public async Task RestampOrganizationMailboxes(int orgItemId, int sourcePlanId, int targetPlanId)
    {
        await Post("Organizations/Organization/MailboxPlans/RestampOrganizationMailboxes", new { orgItemId, sourcePlanId, targetPlanId });
    }

    public async Task RestampOrganizationMailboxes(int orgItemId, int sourcePlanId, int targetPlanId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxPlans/RestampOrganizationMailboxes", new { orgItemId, sourcePlanId, targetPlanId }, cancellationToken, timeout);
    }
}
