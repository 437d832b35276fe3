/*
 * Sends the subscription operations of an organization to the server, each as a POST to the route
 * prefix plus the interface method name. Listing takes an org item id and a package id. Activation
 * is keyed by offer id. Cancelling and enabling auto-renew also need the Guid of an existing
 * subscription. Each operation has an overload that forwards a cancellation token and a timeout to
 * Post.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Microsoft365;

public class SubscriptionsProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<ISubscriptionsController>(httpClientFactory, navigationManager),
        ISubscriptionsController
{
    private const string Route = "Organizations/Microsoft365/Subscriptions";

    public async Task<MosSubscriptionUi[]> GetSoftwareSubscriptions(int orgItemId, int packageId)
    {
        // Both ids go in one anonymous object whose properties are named orgItemId and packageId,
        // and the response is read as an array of subscriptions.
        return await Post<MosSubscriptionUi[]>(
            $"{Route}/{nameof(ISubscriptionsController.GetSoftwareSubscriptions)}", new { orgItemId, packageId });
    }

    public async Task<MosSubscriptionUi[]> GetSoftwareSubscriptions(int orgItemId, int packageId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MosSubscriptionUi[]>(
            $"{Route}/{nameof(ISubscriptionsController.GetSoftwareSubscriptions)}", new { orgItemId, packageId },
            cancellationToken, timeout);
    }

    public async Task ActivateSoftwareSubscription(int orgItemId, string offerId)
    {
        // Activation sends only the org item id and the offer id; no subscription Guid exists yet
        // at this step, unlike cancel and auto-renew.
        await Post($"{Route}/{nameof(ISubscriptionsController.ActivateSoftwareSubscription)}", new { orgItemId, offerId });
    }

    public async Task ActivateSoftwareSubscription(int orgItemId, string offerId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(ISubscriptionsController.ActivateSoftwareSubscription)}", new { orgItemId, offerId },
            cancellationToken, timeout);
    }

    public async Task CancelSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId)
    {
        // The payload has three properties, and the Guid names which subscription under the offer
        // to cancel.
        await Post($"{Route}/{nameof(ISubscriptionsController.CancelSoftwareSubscription)}",
            new { orgItemId, offerId, subscriptionId });
    }

    public async Task CancelSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(ISubscriptionsController.CancelSoftwareSubscription)}",
            new { orgItemId, offerId, subscriptionId }, cancellationToken, timeout);
    }

    public async Task EnableAutoRenewSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId)
    {
        // Same three-property payload as the cancel call, posted to the auto-renew path instead.
        await Post($"{Route}/{nameof(ISubscriptionsController.EnableAutoRenewSoftwareSubscription)}",
            new { orgItemId, offerId, subscriptionId });
    }

    public async Task EnableAutoRenewSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(ISubscriptionsController.EnableAutoRenewSoftwareSubscription)}",
            new { orgItemId, offerId, subscriptionId }, cancellationToken, timeout);
    }
}
