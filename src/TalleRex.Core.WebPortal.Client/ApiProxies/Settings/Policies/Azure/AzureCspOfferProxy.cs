/*
 * Forwards offer listing, lookup and update calls for IAzureCspOfferController through ProxyBase's
 * Post, using one route segment per method name. Each method is a pass-through with no state of
 * its own, and each has an overload that adds a cancellation token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.Azure;

public class AzureCspOfferProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAzureCspOfferController>(httpClientFactory, navigationManager), IAzureCspOfferController {
    /// <summary>
    /// The listing endpoint takes no inputs, so a NoParameters instance is sent as the payload.
    /// </summary>
    public async Task<AzureCspOfferUi[]> GetAzureOffers() =>
        await Post<AzureCspOfferUi[]>($"Settings/Policies/Azure/AzureCspOffer/{nameof(GetAzureOffers)}", new NoParameters());

    public async Task<AzureCspOfferUi[]> GetAzureOffers(CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureCspOfferUi[]>($"Settings/Policies/Azure/AzureCspOffer/{nameof(GetAzureOffers)}", new NoParameters(), cancellationToken, timeout);

    /// <summary>
    /// The offer id string itself is sent as the payload rather than wrapped in an object.
    /// </summary>
    public async Task<AzureCspOfferUi?> GetAzureOfferById(string offerId) =>
        await Post<AzureCspOfferUi>($"Settings/Policies/Azure/AzureCspOffer/{nameof(GetAzureOfferById)}", offerId);

    public async Task<AzureCspOfferUi?> GetAzureOfferById(
        string offerId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<AzureCspOfferUi>($"Settings/Policies/Azure/AzureCspOffer/{nameof(GetAzureOfferById)}", offerId, cancellationToken,
        timeout);

    /// <summary>
    /// The edited offer and previousOfferId travel together in one anonymous object, and
    /// previousOfferId may be null. The properties are named after the parameters, so renaming a
    /// parameter changes the payload's property names.
    /// </summary>
    public async Task UpdateAzureOffer(AzureCspOfferUi offer, string? previousOfferId) =>
        await Post($"Settings/Policies/Azure/AzureCspOffer/{nameof(UpdateAzureOffer)}", new { offer, previousOfferId });

    public async Task UpdateAzureOffer(
        AzureCspOfferUi offer,
        string? previousOfferId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post($"Settings/Policies/Azure/AzureCspOffer/{nameof(UpdateAzureOffer)}", new { offer, previousOfferId }, cancellationToken,
        timeout);
}
