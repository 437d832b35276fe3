/*
 * Forwards each call of the Azure subscriptions controller contract from the portal client to the
 * server as an HTTP POST, using the Post and PostNullable helpers inherited from ProxyBase. Every
 * endpoint path is the shared Route prefix plus the method's own name taken with nameof. The
 * arguments become the request body: a bare int when the method takes only an id, otherwise an
 * anonymous object whose property names mirror the parameter names. Each operation comes as a pair
 * of overloads, one with and one without a cancellation token and timeout, and both members of a
 * pair send the same path and body. The class holds no state of its own beyond what its
 * constructor hands to the base.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure;

/// <summary>
/// The primary constructor parameters go straight to ProxyBase. Because the class implements
/// IAzureSubscriptionsController, each member of that interface must have a matching method here or
/// the class will not compile.
/// </summary>
public class AzureSubscriptionsProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager) : ProxyBase<IAzureSubscriptionsController>(httpClientFactory, navigationManager), IAzureSubscriptionsController
{
    /// <summary>
    /// The trailing slash lets the method name be appended directly, so GetUsers posts to
    /// "Organizations/Azure/AzureSubscriptions/GetUsers". Since the suffix comes from nameof,
    /// renaming a proxy method also changes the path it calls.
    /// </summary>
    private const string Route = "Organizations/Azure/AzureSubscriptions/";

    /// <summary>
    /// orgItemId is sent as the whole body rather than wrapped in an object. PostNullable is used
    /// because the declared result, a plan id, is a nullable string.
    /// </summary>
    public async Task<string?> GetAzurePlanId(int orgItemId) =>
        await PostNullable<string>(Route + nameof(GetAzurePlanId), orgItemId);

    /// <summary>
    /// Sends the same request as the overload above. cancellationToken and timeout are passed
    /// through unchanged, and either may be null.
    /// </summary>
    public async Task<string?> GetAzurePlanId(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await PostNullable<string>(Route + nameof(GetAzurePlanId), orgItemId, cancellationToken, timeout);

    /// <summary>
    /// The three ids travel together in one anonymous object, so the body's property names are
    /// exactly orgItemId, subscriptionId and packageId. Renaming one of these parameters renames
    /// that field.
    /// </summary>
    public async Task<AzureSubscriptionModel?> GetAzureSubscriptionModel(int orgItemId, string subscriptionId, int packageId) =>
        await Post<AzureSubscriptionModel>(Route + nameof(GetAzureSubscriptionModel), new { orgItemId, subscriptionId, packageId });

    public async Task<AzureSubscriptionModel?> GetAzureSubscriptionModel(int orgItemId, string subscriptionId, int packageId,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureSubscriptionModel>(Route + nameof(GetAzureSubscriptionModel), new { orgItemId, subscriptionId, packageId },
            cancellationToken, timeout);

    /// <summary>
    /// azurePlanId is nullable and goes into the body as it is, so a null plan id is sent on rather
    /// than rejected here.
    /// </summary>
    public async Task<PartnerSubscriptionUi[]> GetAzurePlanSubscriptions(int orgItemId, string? azurePlanId)
    {
        return await Post<PartnerSubscriptionUi[]>(Route + nameof(GetAzurePlanSubscriptions), new { orgItemId, azurePlanId });
    }

    public async Task<PartnerSubscriptionUi[]> GetAzurePlanSubscriptions(int orgItemId, string? azurePlanId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PartnerSubscriptionUi[]>(Route + nameof(GetAzurePlanSubscriptions), new { orgItemId, azurePlanId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Like GetAzurePlanId, this string result goes through PostNullable, while the array and model
    /// results in this class use Post&lt;T&gt;.
    /// </summary>
    public async Task<string?> GetSecurityContactEmails(int orgItemId, string subscriptionId) =>
        await PostNullable<string>(Route + nameof(GetSecurityContactEmails), new { orgItemId, subscriptionId });

    public async Task<string?> GetSecurityContactEmails(int orgItemId, string subscriptionId,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await PostNullable<string>(Route + nameof(GetSecurityContactEmails), new { orgItemId, subscriptionId }, cancellationToken,
            timeout);

    /// <summary>
    /// model may be null and is sent in the body next to the two ids. The call returns no result,
    /// so it uses the untyped Post.
    /// </summary>
    public async Task UpdateSecurityProfilePolicy(int orgItemId, string subscriptionId, AzureSubscriptionModel? model) =>
        await Post(Route + nameof(UpdateSecurityProfilePolicy), new { orgItemId, subscriptionId, model });

    public async Task UpdateSecurityProfilePolicy(int orgItemId, string subscriptionId, AzureSubscriptionModel? model,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post(Route + nameof(UpdateSecurityProfilePolicy), new { orgItemId, subscriptionId, model }, cancellationToken, timeout);

    /// <summary>
    /// The body carries both orgItemId and subscriptionId, and the result is the
    /// AzureUserRoleAssignmentUi array that Post&lt;T&gt; yields.
    /// </summary>
    public async Task<AzureUserRoleAssignmentUi[]> GetAzureUserRoleAssignments(int orgItemId, string subscriptionId)
    {
        return await Post<AzureUserRoleAssignmentUi[]>(Route + nameof(GetAzureUserRoleAssignments),
            new { orgItemId, subscriptionId });
    }

    public async Task<AzureUserRoleAssignmentUi[]> GetAzureUserRoleAssignments(int orgItemId, string subscriptionId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AzureUserRoleAssignmentUi[]>(Route + nameof(GetAzureUserRoleAssignments), new { orgItemId, subscriptionId },
                   cancellationToken, timeout);
    }

    /// <summary>
    /// Only the org item id is needed, so it is sent as a bare int, unlike GetRoles below, which
    /// wraps orgItemId and subscriptionId in an object.
    /// </summary>
    public async Task<ListItem[]> GetUsers(int orgItemId)
    {
        return await Post<ListItem[]>(Route + nameof(GetUsers), orgItemId);
    }

    public async Task<ListItem[]> GetUsers(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ListItem[]>(Route + nameof(GetUsers), orgItemId, cancellationToken, timeout);
    }

    public async Task<ListItem[]> GetRoles(int orgItemId, string subscriptionId)
    {
        return await Post<ListItem[]>(Route + nameof(GetRoles), new { orgItemId, subscriptionId });
    }

    public async Task<ListItem[]> GetRoles(int orgItemId, string subscriptionId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<ListItem[]>(Route + nameof(GetRoles), new { orgItemId, subscriptionId }, cancellationToken, timeout);
    }

    /// <summary>
    /// userPrincipalName and roleName are sent as plain strings. RemoveUserRoleAssignment uses the
    /// same four-field body, so the two calls differ only in their path.
    /// </summary>
    public async Task AddUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName,
        string roleName) =>
        await Post(Route + nameof(AddUserRoleAssignment), new { orgItemId, subscriptionId, userPrincipalName, roleName });

    public async Task AddUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName, string roleName,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post(Route + nameof(AddUserRoleAssignment), new { orgItemId, subscriptionId, userPrincipalName, roleName }, cancellationToken,
            timeout);

    public async Task RemoveUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName,
        string roleName) =>
        await Post(Route + nameof(RemoveUserRoleAssignment), new { orgItemId, subscriptionId, userPrincipalName, roleName });

    public async Task RemoveUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName,
        string roleName, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post(Route + nameof(RemoveUserRoleAssignment), new { orgItemId, subscriptionId, userPrincipalName, roleName }, cancellationToken,
            timeout);

    /// <summary>
    /// Takes only the org item id, sends it bare as the body, and returns nothing beyond the
    /// completion of the POST.
    /// </summary>
    public async Task CreateAzurePlanWithSubscription(int orgItemId) =>
        await Post(Route + nameof(CreateAzurePlanWithSubscription), orgItemId);

    public async Task CreateAzurePlanWithSubscription(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post(Route + nameof(CreateAzurePlanWithSubscription), orgItemId, cancellationToken, timeout);

    /// <summary>
    /// Same shape as CreateAzurePlanWithSubscription: a bare int body and no result, differing only
    /// in the path name.
    /// </summary>
    public async Task OrderNewAzurePlan(int orgItemId) => await Post(Route + nameof(OrderNewAzurePlan), orgItemId);

    public async Task OrderNewAzurePlan(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post(Route + nameof(OrderNewAzurePlan), orgItemId, cancellationToken, timeout);

    /// <summary>
    /// Sends the same three-field body as GetAzureSubscriptionModel but expects no result back.
    /// </summary>
    public async Task UpdateSubscriptionFriendlyName(int orgItemId, string subscriptionId, int packageId) =>
        await Post(Route + nameof(UpdateSubscriptionFriendlyName), new { orgItemId, subscriptionId, packageId });

    public async Task UpdateSubscriptionFriendlyName(int orgItemId, string subscriptionId, int packageId,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post(Route + nameof(UpdateSubscriptionFriendlyName), new { orgItemId, subscriptionId, packageId }, cancellationToken, timeout);

    /// <summary>
    /// The body is just orgItemId. No subscription id is passed, unlike
    /// UpdateSubscriptionFriendlyName.
    /// </summary>
    public async Task CancelSubscriptionRenaming(int orgItemId) =>
        await Post(Route + nameof(CancelSubscriptionRenaming), orgItemId);

    public async Task CancelSubscriptionRenaming(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post(Route + nameof(CancelSubscriptionRenaming), orgItemId, cancellationToken, timeout);

    /// <summary>
    /// Takes orgId rather than orgItemId, though it is still sent as a bare int. The bool result
    /// comes through Post&lt;bool&gt;.
    /// </summary>
    public async Task<bool> IsAzureSubscriptionsCanceled(int orgId) =>
        await Post<bool>(Route + nameof(IsAzureSubscriptionsCanceled), orgId);

    public async Task<bool> IsAzureSubscriptionsCanceled(int orgId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<bool>(Route + nameof(IsAzureSubscriptionsCanceled), orgId, cancellationToken, timeout);

    /// <summary>
    /// Unlike GetAzurePlanSubscriptions, azurePlanId here is a non-nullable string, and packageId
    /// is sent alongside it in the same object.
    /// </summary>
    public async Task CreateSubscriptionInAzurePlan(int orgItemId, string azurePlanId, int packageId) =>
        await Post(Route + nameof(CreateSubscriptionInAzurePlan), new { orgItemId, azurePlanId, packageId });

    public async Task CreateSubscriptionInAzurePlan(int orgItemId, string azurePlanId, int packageId,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post(Route + nameof(CreateSubscriptionInAzurePlan), new { orgItemId, azurePlanId, packageId }, cancellationToken, timeout);
}
