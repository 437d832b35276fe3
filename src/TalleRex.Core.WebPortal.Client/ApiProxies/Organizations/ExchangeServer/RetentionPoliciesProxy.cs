/*
 * Client proxy for the retention-policy controller contract: each method POSTs to a route under
 * Organizations/ExchangeServer/RetentionPolicies through ProxyBase's Post helpers and returns the
 * typed result, if any. The calls fall into two groups, one for retention tags addressed by tagId
 * and one for retention policies addressed by planId, and both are scoped by orgItemId. Each
 * operation has a second overload that forwards a nullable cancellation token and timeout while
 * keeping the same route and body.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;

/// <summary>
/// The class both extends ProxyBase&lt;IRetentionPoliciesController&gt; and implements that
/// interface, so it can stand in for the controller contract; its constructor arguments pass
/// straight to the base.
/// </summary>
public class RetentionPoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<IRetentionPoliciesController>(httpClientFactory, navigationManager), IRetentionPoliciesController
{
    /// <summary>
    /// The tag is nested under Tag beside OrgItemId in one anonymous object; no separate id
    /// argument is sent.
    /// </summary>
    public async Task CreateRetentionPolicyTag(int orgItemId, RetentionTagUi tag)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/CreateRetentionPolicyTag",new  { OrgItemId = orgItemId, Tag = tag });
    }

    public async Task CreateRetentionPolicyTag(int orgItemId, RetentionTagUi tag, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/CreateRetentionPolicyTag", new  { OrgItemId = orgItemId, Tag = tag },cancellationToken,timeout);
    }

    /// <summary>
    /// Posts orgItemId as a bare integer body and returns RetentionTagUi[], the same element type
    /// the create and update tag calls send.
    /// </summary>
    public async Task<RetentionTagUi[]> GetRetentionPolicyTags(int orgItemId)
    {
        return await Post<RetentionTagUi[]>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicyTags", orgItemId);
    }

    public async Task<RetentionTagUi[]> GetRetentionPolicyTags(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RetentionTagUi[]>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicyTags", orgItemId,cancellationToken,timeout);
    }

    /// <summary>
    /// Unlike the get and delete tag calls, no TagId is posted here; the body holds only OrgItemId
    /// and Tag, so the tag to change must be identified from what tag carries.
    /// </summary>
    public async Task UpdateRetentionPolicyTag(int orgItemId, RetentionTagUi tag)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/UpdateRetentionPolicyTag",new  { OrgItemId = orgItemId, Tag = tag });
    }

    public async Task UpdateRetentionPolicyTag(int orgItemId, RetentionTagUi tag, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/UpdateRetentionPolicyTag",new  { OrgItemId = orgItemId, Tag = tag },cancellationToken,timeout);
    }

    /// <summary>
    /// Sends both ids as OrgItemId and TagId; for example, (3, 9) posts one object holding those
    /// two values.
    /// </summary>
    public async Task DeleteRetentionPolicyTag(int orgItemId, int tagId)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/DeleteRetentionPolicyTag",new  { OrgItemId = orgItemId, TagId = tagId });
    }

    public async Task DeleteRetentionPolicyTag(int orgItemId, int tagId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/DeleteRetentionPolicyTag", new  { OrgItemId = orgItemId, TagId = tagId },cancellationToken,timeout);
    }

    /// <summary>
    /// Returns a single RetentionTagUi, the same type as each element of GetRetentionPolicyTags,
    /// using the same two-id body as the delete call.
    /// </summary>
    public async Task<RetentionTagUi> GetRetentionPolicyTag(int orgItemId, int tagId)
    {
        return await Post<RetentionTagUi>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicyTag", new  { OrgItemId = orgItemId, TagId = tagId });
    }

    public async Task<RetentionTagUi> GetRetentionPolicyTag(int orgItemId, int tagId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RetentionTagUi>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicyTag", new  { OrgItemId = orgItemId, TagId = tagId },cancellationToken,timeout);
    }

    /// <summary>
    /// Policies are addressed by planId, which is posted under the PlanId property.
    /// </summary>
    public async Task DeleteRetentionPolicy(int orgItemId, int planId)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/DeleteRetentionPolicy", new { OrgItemId = orgItemId, PlanId = planId });
    }

    public async Task DeleteRetentionPolicy(int orgItemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/DeleteRetentionPolicy", new { OrgItemId = orgItemId, PlanId = planId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the same OrgItemId and PlanId body as DeleteRetentionPolicy, and only the route tells
    /// the two calls apart.
    /// </summary>
    public async Task<RetentionPolicyUi> GetRetentionPolicy(int orgItemId, int planId)
    {
        return await Post<RetentionPolicyUi>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicy", new { OrgItemId = orgItemId, PlanId = planId });
    }

    public async Task<RetentionPolicyUi> GetRetentionPolicy(int orgItemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RetentionPolicyUi>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicy", new { OrgItemId = orgItemId, PlanId = planId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns RetentionPolicyTagUi[] over its own route, a different element type from the
    /// RetentionTagUi[] of GetRetentionPolicyTags.
    /// </summary>
    public async Task<RetentionPolicyTagUi[]> GetPolicyTags(int orgItemId)
    {
        return await Post<RetentionPolicyTagUi[]>("Organizations/ExchangeServer/RetentionPolicies/GetPolicyTags", orgItemId);
    }

    public async Task<RetentionPolicyTagUi[]> GetPolicyTags(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RetentionPolicyTagUi[]>("Organizations/ExchangeServer/RetentionPolicies/GetPolicyTags", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// As with UpdateRetentionPolicyTag, no PlanId is posted; the body holds only OrgItemId and
    /// Model.
    /// </summary>
    public async Task UpdateRetentionPolicy(int orgItemId, RetentionPolicyUi model)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/UpdateRetentionPolicy", new { OrgItemId = orgItemId, Model = model });
    }

    public async Task UpdateRetentionPolicy(int orgItemId, RetentionPolicyUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/UpdateRetentionPolicy", new { OrgItemId = orgItemId, Model = model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Has the same body shape as UpdateRetentionPolicy, so only the route decides whether the
    /// model is added or updated.
    /// </summary>
    public async Task AddRetentionPolicy(int orgItemId, RetentionPolicyUi model)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/AddRetentionPolicy", new { OrgItemId = orgItemId, Model = model });
    }

    public async Task AddRetentionPolicy(int orgItemId, RetentionPolicyUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/RetentionPolicies/AddRetentionPolicy", new { OrgItemId = orgItemId, Model = model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Lists policies using a bare orgItemId body, and its items are the same RetentionPolicyUi
    /// type that GetRetentionPolicy returns one at a time.
    /// </summary>
    public async Task<RetentionPolicyUi[]> GetRetentionPolicies(int orgItemId)
    {
        return await Post<RetentionPolicyUi[]>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicies",orgItemId);
    }

    public async Task<RetentionPolicyUi[]> GetRetentionPolicies(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RetentionPolicyUi[]>("Organizations/ExchangeServer/RetentionPolicies/GetRetentionPolicies", orgItemId, cancellationToken, timeout);
    }
}
