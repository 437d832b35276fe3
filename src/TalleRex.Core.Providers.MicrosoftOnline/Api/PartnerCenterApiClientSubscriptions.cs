/*
 * Wraps Partner Center REST calls for one partner's customers: reading subscriptions and mapping
 * them to MosSubscription, placing and cancelling orders, changing quantity, renewal, cancellation
 * and suspension, assigning user licenses, and reading offers. Most write paths first GET the
 * resource, change fields on the returned object, then PATCH or POST it back under RootUrl.
 * Subscriptions are fetched by GetSubscriptions, narrowed by FilterSubscriptionsByOfferId, and
 * mapped by Convert, whose composite offer key of product/sku/term/billing cycle is the key the
 * filter matches on. The partner country is fetched lazily once per instance, and catalog item ids
 * are cached in a static dictionary shared by all instances.
 */
using System.Collections.Concurrent;
using System.Globalization;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Offers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Partners;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Products;
using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Licenses;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Orders;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Users;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class PartnerCenterApiClientSubscriptions : PartnerCenterRestApiClientBase
{
    /// <summary>
    /// Backing field for Country; stays null until the first read of Country fills it.
    /// </summary>
    private string? _country;
    public PartnerCenterApiClientSubscriptions(string? cspApplicationId, string? cspApplicationSecret, string partnerId,
        string refreshToken, IHttpClientFactory httpClientFactory) : base(partnerId, cspApplicationId,
        cspApplicationSecret, refreshToken, httpClientFactory)
    {
    }

    /// <summary>
    /// Fetches the billing profile country on first use and reuses it for the lifetime of this
    /// instance; the first read blocks the calling thread until the async request finishes.
    /// </summary>
    private string Country => _country ??= GetPartnerCountry().GetAwaiter().GetResult();


    /// <summary>
    /// Returns subscriptions that match the offer, or all of them when offerInput is null. Those
    /// without an order id and those whose mapped OfferId is empty are dropped. The emptiness check
    /// catches subscriptions that are neither new-commerce nor Azure, because Convert gives them an
    /// empty OfferId.
    /// </summary>
    public async Task<List<MosSubscription>> GetMosSubscriptions(Guid tenantId, O365Offer? offerInput)
    {
        var subscriptions = new List<MosSubscription>();
        var allSubscriptions = await GetSubscriptions(tenantId);

        foreach (var subscription in FilterSubscriptionsByOfferId(offerInput, allSubscriptions)
                     // skip the provisioning subscription (without orderId) for sql trial, which otherwise would prevent the service from being activated
                     .Where(s => !s.OrderId.IsNullOrEmpty()))
        {
            var mosSubscription = Convert(subscription);
            if (!mosSubscription.OfferId.IsNullOrEmpty()) subscriptions.Add(mosSubscription);
        }

        return subscriptions;
    }

    /// <summary>
    /// Unlike GetMosSubscriptions, applies no offer filter and no order-id check.
    /// activeSubscriptionsOnly decides whether suspended subscriptions are kept.
    /// </summary>
    public async Task<List<MosSubscription>> GetMosSubscriptionsSimplify(Guid tenantId, bool activeSubscriptionsOnly)
    {
        var allSubscriptions = await GetSubscriptions(tenantId, activeSubscriptionsOnly);

        var o365Subscriptions = allSubscriptions.Select(Convert)
            .Where(s => !s.OfferId.IsNullOrEmpty());
        return o365Subscriptions.ToList();
    }


    /// <summary>
    /// A null offer yields a copy of the whole list. For a non-Azure offer, each subscription's key
    /// is rebuilt the same way Convert builds OfferId: the first two colon-separated parts of
    /// OfferId, then TermDuration and BillingCycle, joined by '/'. That key is compared
    /// case-insensitively with the offer's OfferId. For example, "P:S:A" with term "P1Y" and cycle
    /// Monthly gives "P/S/P1Y/Monthly". For an Azure offer, any subscription whose id is an Azure
    /// offer matches, even when the ids differ.
    /// </summary>
    private static List<Subscription> FilterSubscriptionsByOfferId(O365Offer? offerInput,
        List<Subscription> allSubscriptions)
    {
        var result = allSubscriptions.ToList();
        if (offerInput != null)
        {
            result = !offerInput.IsAzure
                ? allSubscriptions.Where(s =>
                        (string.Join("/", s.OfferId.Split(':').Take(2).ToArray()) + "/" + s.TermDuration + "/" +
                         s.BillingCycle.ToString())
                        .EqualsCI(offerInput.OfferId))
                    .ToList()
                : allSubscriptions
                    .Where(s => s.OfferId.EqualsCI(offerInput.OfferId) ||
                                (O365Offer.IsAzureOffer(s.OfferId) && offerInput.IsAzure)).ToList();
        }

        return result;
    }

    private async Task<List<Subscription>> GetSubscriptions(Guid tenantId, bool activeOnly = false)
    {
        // A null response is treated as an empty collection, so callers always receive a list.
        var subscriptions =
            await GetObjectByUriAsync<ResourceCollection<Subscription>>($"customers/{tenantId:D}/subscriptions") ??
            new ResourceCollection<Subscription>(new List<Subscription>());

        // Active subscriptions are always kept and suspended ones only when activeOnly is false;
        // every other status is dropped.
        return subscriptions.Items
            .Where(s => s.Status == SubscriptionStatus.Active ||
                        (!activeOnly && s.Status == SubscriptionStatus.Suspended))
            .ToList();
    }

    /// <summary>
    /// Reads the country from the partner's billing profile address. It is used as the country
    /// query parameter for offer and catalog lookups.
    /// </summary>
    public async Task<string> GetPartnerCountry()
    {
        var billingProfile = await GetObjectByUriAsync<BillingProfile>("profiles/billing");

        return billingProfile.Address.Country;
    }

    /// <summary>
    /// Maps a Partner Center subscription to MosSubscription and returns null for null input.
    /// Quantity prefers the next-term quantity, so a decrease scheduled by
    /// UpdateSubscriptionQuantity shows up there while QuantityOrigin keeps the current value. For
    /// example, a current 10 with 7 scheduled maps to Quantity 7 and QuantityOrigin 10.
    /// </summary>
    private MosSubscription? Convert(Subscription? subscription)
    {
        if (subscription == null) return null;
        // Only Azure offers keep their raw id. Non-new-commerce, non-Azure subscriptions end up
        // with an empty OfferId, which the callers filter out.
        var azureOfferId = O365Offer.IsAzureOffer(subscription.OfferId) ? subscription.OfferId : string.Empty;

        string GetOfferId()
        {
            return
                $"{string.Join("/", subscription.OfferId.Split(':').Take(2).ToArray())}/{subscription.TermDuration}/{subscription.BillingCycle.ToString()}";
        }

        // OfferUri has its query string removed. EndDate prefers CommitmentEndDateTime and is
        // converted to local time. ProductIdSkuId joins the first two id parts with '/', so
        // "P:S:A" becomes "P/S" after the trailing slash is trimmed. Missing refundable quantities
        // become an empty array.
        var result = new MosSubscription
        {
            Id = new Guid(subscription.Id),
            OfferUri = subscription.Links.Offer?.Uri.ToString().Split('?')[0],
            OrderId = subscription.OrderId,
            Quantity = subscription.ScheduledNextTermInstructions?.Quantity ?? subscription.Quantity,
            QuantityOrigin = subscription.Quantity,
            State = ConvertStatus(subscription),
            SuspensionReason = subscription.SuspensionReasons?.FirstOrDefault(),
            StartDate = subscription.EffectiveStartDate,
            EndDate = (subscription.CommitmentEndDateTime ?? subscription.CommitmentEndDate).ToLocalTime(),
            NameChain = subscription.OfferName + ", " + subscription.UnitType,
            ProductIdSkuId =
                O365Offer.OfferIdIsNewCommerce(subscription.OfferId)
                    ? subscription.OfferId.Split(':').Take(2).Aggregate("", (s, s1) => s + s1 + "/").TrimEnd('/')
                    : string.Empty,
            FriendlyName = subscription.FriendlyName,
            IsTrial = subscription.IsTrial,
            SkuUri = subscription.Links.Sku?.Uri.ToString(),
            OfferId = O365Offer.OfferIdIsNewCommerce(subscription.OfferId)
                ? GetOfferId()
                : azureOfferId,
            TermDuration = subscription.TermDuration,
            CancellationAllowedUntilDate = subscription.CancellationAllowedUntilDate,
            AutoRenewEnabled = GetEffectiveAutoRenew(subscription),
            ProductType = subscription.ProductType?.DisplayName,
            RefundableQuantities = subscription.RefundableQuantity?.Details.ToArray()
                .Select(r => new RefundableQuantity(r.Quantity, r.AllowedUntilDateTime)).ToArray() ??
                                   Array.Empty<RefundableQuantity>()
        };

        return result;
    }

    /// <summary>
    /// Only Active and Suspended have counterparts in MosSubscriptionState; every other status maps
    /// to Unknown.
    /// </summary>
    private static MosSubscriptionState ConvertStatus(Subscription subscription)
    {
        return subscription.Status switch
        {
            SubscriptionStatus.Active => MosSubscriptionState.Active,
            SubscriptionStatus.Suspended => MosSubscriptionState.Suspended,
            _ => MosSubscriptionState.Unknown,
        };
    }

    /// <summary>
    /// A scheduled action of type Cancel, matched case-insensitively, means the subscription will
    /// not renew, so it reports false whatever AutoRenewEnabled says. ApplyCancellation schedules
    /// exactly such an action.
    /// </summary>
    private static bool GetEffectiveAutoRenew(Subscription subscription)
    {
        if (subscription.ScheduledActions != null)
        {
            foreach (var action in subscription.ScheduledActions)
            {
                if (string.Equals(action.ActionType, "Cancel", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
        }

        return subscription.AutoRenewEnabled;
    }

    /// <summary>
    /// Builds a one-line order and POSTs it to the customer's orders. A non-Azure offer needs the
    /// partner country, so the first order on an instance also triggers the billing profile
    /// request.
    /// </summary>
    public async Task CreateOrder(Guid tenantId, O365Offer offer, int quantity)
    {
        ArgumentNullException.ThrowIfNull(offer);
        var customerId = tenantId.ToString();

        // Azure offers are ordered by their own offer id. Other offers are resolved to a catalog
        // item id through product, sku and availability lookups, which return an empty string when
        // any step finds nothing.
        var productCatalogItemId = offer.IsAzure ? offer.OfferId : await GetProductCatalogItemId(Country, offer.ProductId, offer.SkuId, offer.UnitType);
        
        if (productCatalogItemId.IsNullOrEmpty())
            throw new SubscriptionException("Product Catalog Item Id is not exists for Offer '" + offer.OfferId +
                                            "'");

        var order = new Order
        {
            ReferenceCustomerId = customerId,
            LineItems = new List<OrderLineItem>
            {
                new()
                {
                    // The catalog item id is sent in upper case.
                    OfferId = productCatalogItemId.ToUpperInvariant(),
                    FriendlyName = offer.DisplayName,
                    Quantity = quantity
                }
            }
        };
        // Azure orders are always monthly. For other offers, a BillingPlan string outside the four
        // listed values leaves the BillingCycle the Order already has.
        order.BillingCycle = offer.IsAzure ? BillingCycleType.Monthly : offer.BillingPlan switch
        {
            "None" => BillingCycleType.None,
            "Monthly" => BillingCycleType.Monthly,
            "Annual" => BillingCycleType.Annual,
            "OneTime" => BillingCycleType.OneTime,
            _ => order.BillingCycle
        };

        // TermDuration only for non-Azure offers
        if (!offer.IsAzure && !string.IsNullOrEmpty(offer.TermDuration))
        {
            order.LineItems.First().TermDuration = offer.TermDuration;
        }

        // Posts the order and returns nothing, so callers get no order id back from this method.
        await RestApiCalls.PostAsync(new Uri($"{RootUrl}/customers/{customerId}/orders"), order);
    }

    /// <summary>
    /// Cancels each order whose status is exactly "pending" (case-sensitive) by sending it back
    /// with status "cancelled". The orders are patched one at a time, so a failure stops the
    /// remaining ones.
    /// </summary>
    public async Task CancelPendingOrders(string tenantId)
    {
        var orders = (await GetObjectByUriAsync<ResourceCollection<Order>>("customers/" + tenantId + "/orders")).Items;
        foreach (var order in orders.Where(o => o.Status == "pending"))
        {
            order.Status = "cancelled";
            await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId}/orders/{order.Id}", order);
        }
    }

    /// <summary>
    /// Fetches the order first so the PATCH carries the full order body with only the status
    /// changed.
    /// </summary>
    public async Task CancelOrder(string tenantId, string orderId)
    {
        var order = await GetObjectByUriAsync<Order>("customers/" + tenantId + "/orders/" + orderId);
        order.Status = "cancelled";
        await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId}/orders/{order.Id}", order);
    }

    private async Task<string?> GetUserIdIfRequired(Guid tenantId, string userPrincipalName, string? userId)
    {
        // A given user id skips the lookup. Otherwise an unknown user principal name is reported
        // as an error.
        if (!string.IsNullOrEmpty(userId)) return userId;
        var users = (await GetObjectByUriAsync<ResourceCollection<User>>("customers/" + tenantId + "/users")).Items;
        // The first user whose principal name matches, ignoring case, is used.
        var user = users.FirstOrDefault(u => u.UserPrincipalName.Equals(userPrincipalName, StringComparison.InvariantCultureIgnoreCase));
        userId = user?.Id;
        if (string.IsNullOrEmpty(userId))
            throw new ArgumentException($"User '{userPrincipalName}' was not found in tenant '{tenantId}'.", nameof(userPrincipalName));
        return userId;
    }

    /// <summary>
    /// Returns the service plans of the user's license for the given sku, or an empty list when the
    /// user has no such license. The sku id is compared case-insensitively with the Guid's
    /// hyphenated text form.
    /// </summary>
    public async Task<List<O365LicenseServicePlan>> GetUserLicenseServicePlans(Guid tenantId,
        string userPrincipalName, string? userId, Guid skuId)
    {
        userId = await GetUserIdIfRequired(tenantId, userPrincipalName, userId);
        var result = new List<O365LicenseServicePlan>();
        var licenses = (await GetObjectByUriAsync<ResourceCollection<License>>("customers/" + tenantId + "/users/" + userId + "/licenses")).Items;
        var license = licenses.FirstOrDefault(l => l.ProductSku.Id.EqualsCI(skuId.ToString()));
        if (license == null) return result;

        // Plans sharing a service name, ignoring case, collapse to one entry. An assigned plan
        // wins over an unassigned one, and the lower ServicePlanId breaks ties. For example, two
        // plans named the same, one with CapabilityStatus "Assigned", yield only the assigned one.
        result = license.ServicePlans.Select(plan => new O365LicenseServicePlan
            {
                ServicePlanId = new Guid(plan.Id),
                ServicePlanName = plan.ServiceName,
                DisplayName = plan.DisplayName,
                IsInUse = plan.CapabilityStatus.EqualsCI("Assigned"),
                TargetType = plan.TargetType
            }).GroupBy(sp => sp.ServicePlanName, StringComparer.OrdinalIgnoreCase)
            .Select(g => g.OrderByDescending(sp => sp.IsInUse).ThenBy(sp => sp.ServicePlanId).First()).ToList();
        return result;
    }

    /// <summary>
    /// Applies the same quantity and action to every subscription GetMosSubscriptions finds for the
    /// offer key. When more than one matches and none has ProductType "Software", nothing is
    /// changed. A single match, or several that include a Software one, are all updated.
    /// </summary>
    public async Task UpdateSubscription(Guid tenantId, string offerId, int quantity,
        SubscriptionStateAction subscriptionAction)
    {
        var subscriptions = await GetMosSubscriptions(tenantId, new O365Offer { OfferId = offerId });

        if (subscriptions.Count > 1 && subscriptions.All(s => s.ProductType != "Software"))
        {
            return;
        }

        foreach (var subscription in subscriptions)
        {
            var subscriptionId = subscription.Id.ToString("D", CultureInfo.InvariantCulture);
            await UpdateSubscriptionById(tenantId, subscriptionId, quantity, subscriptionAction);
        }
    }

    /// <summary>
    /// Fetches the live subscription, changes it according to the action and PATCHes it back. An
    /// action outside the three cases still sends the unchanged object.
    /// </summary>
    public async Task UpdateSubscriptionById(Guid tenantId, string subscriptionId, int quantity,
        SubscriptionStateAction subscriptionAction)
    {
        var subscription = await GetSubscriptionById(tenantId, subscriptionId);

        switch (subscriptionAction)
        {
            case SubscriptionStateAction.UpdateQuantity:
                UpdateSubscriptionQuantity(quantity, subscription);
                break;
            case SubscriptionStateAction.Renew:
                subscription.AutoRenewEnabled = true;
                subscription.ScheduledActions = null;
                break;
            case SubscriptionStateAction.Cancel:
                ApplyCancellation(quantity, subscription);
                break;
        }

        try
        {
            await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId}/subscriptions/{subscriptionId}",
                subscription);
        }
        catch (Exception)
        {
            // Only the next-term instructions are logged before the exception is rethrown, since
            // the quantity path changes those.
            Log.WriteError("UpdateSubscriptionById: " + JsonConvert.SerializeObject(subscription.ScheduledNextTermInstructions),
                null);
            throw;
        }

        // Cancel's scheduled action with cancel-date doesn't remove auto-renewal.
        if (subscriptionAction != SubscriptionStateAction.Cancel &&
            !subscription.AutoRenewEnabled) // after additional cancel
        {
            // Reuses the object already sent, not a fresh copy. For UpdateQuantity it switches
            // auto-renew back on and clears scheduled actions for a subscription that had
            // auto-renew off. Renew has already set AutoRenewEnabled, so it never reaches this
            // second PATCH.
            subscription.AutoRenewEnabled = true;
            subscription.ScheduledActions = null;
            await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId}/subscriptions/{subscriptionId}",
                subscription);
        }
    }

    /// <summary>
    /// A quantity of 0 inside the cancellation window, compared in local time, deletes the
    /// subscription right away. Any other quantity, or a closed or missing window, schedules a
    /// Cancel at term end and turns auto-renew off, leaving the quantity unchanged.
    /// </summary>
    private static void ApplyCancellation(int quantity, Subscription subscription)
    {
        if (quantity == 0 && subscription.CancellationAllowedUntilDate.HasValue && subscription.CancellationAllowedUntilDate.Value.ToLocalTime() > DateTime.Now)
        {
            subscription.Status = SubscriptionStatus.Deleted;
        }
        else
        {
            subscription.AutoRenewEnabled = false;
            subscription.ScheduledActions = new []
            {
                new ScheduledAction 
                    { ScheduleType = "TermEnd", ActionType = "Cancel"}
            };
        }
    }

    /// <summary>
    /// Returns the raw Partner Center subscription without mapping it.
    /// </summary>
    public async Task<Subscription> GetSubscriptionById(Guid tenantId, string subscriptionId)
    {
        return await GetObjectByUriAsync<Subscription>($"customers/{tenantId}/subscriptions/{subscriptionId}");
    }

    /// <summary>
    /// A decrease made after the cancellation window has closed, or when there is no window, cannot
    /// apply now. It is written to the next-term instructions, and the current Quantity stays. Any
    /// increase, or a decrease inside the window, sets Quantity directly. Building new instructions
    /// needs an OfferId with at least two colon-separated parts: product, sku and, taken from the
    /// last part, availability.
    /// </summary>
    private static void UpdateSubscriptionQuantity(int quantity, Subscription subscription)
    {
        var originalQuantity = subscription.Quantity;
        if (quantity < originalQuantity && (!subscription.CancellationAllowedUntilDate.HasValue || subscription.CancellationAllowedUntilDate.Value.ToLocalTime() <= DateTime.Now))
        {
            subscription.ScheduledNextTermInstructions ??= new ScheduledNextTermInstructions
            {
                Product = new ProductTerm
                {
                    ProductId = subscription.OfferId.Split(":")[0],
                    SkuId = subscription.OfferId.Split(":")[1],
                    AvailabilityId = subscription.OfferId.Split(":").Last(),
                    BillingCycle = subscription.BillingCycle,
                    TermDuration = subscription.TermDuration
                }
            };
            // Existing next-term instructions are kept, and only their quantity is replaced.
            subscription.ScheduledNextTermInstructions.Quantity = quantity;
            subscription.ScheduledActions = null; // cancellation scheduled action contains subscription expiration-date (NotAllowedAfter500Days)
        }
        else
        {
            subscription.Quantity = quantity;
            // to avoid ScheduledNextTermInstructions processing by API 
            subscription.ScheduledNextTermInstructions = null;
        }
    }

    /// <summary>
    /// Suspends by sending back the fetched subscription with Status set to Suspended;
    /// UnsuspendSubscription reverses this by setting Active.
    /// </summary>
    public async Task SuspendSubscription(Guid tenantId, string subscriptionId)
    {
        var subscription =
            await GetObjectByUriAsync<Subscription>($"customers/{tenantId}/subscriptions/{subscriptionId}");
        subscription.Status = SubscriptionStatus.Suspended;

        await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId}/subscriptions/{subscriptionId}", subscription);
    }

    public async Task UnsuspendSubscription(Guid tenantId, string subscriptionId)
    {
        var subscription =
            await GetObjectByUriAsync<Subscription>($"customers/{tenantId}/subscriptions/{subscriptionId}");
        subscription.Status = SubscriptionStatus.Active;

        await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId}/subscriptions/{subscriptionId}", subscription);
    }

    /// <summary>
    /// Searches the customer's offer list for the id, ignoring case, and returns null when no offer
    /// matches.
    /// </summary>
    public async Task<Guid?> GetOfferProductId(Guid tenantId, string offerId)
    {
        var offers = (await GetObjectByUriAsync<ResourceCollection<Offer>>("customers/" + tenantId + "/offers")).Items;
        var offer = offers.FirstOrDefault(o => o.Id.EqualsCI(offerId));
        return offer == null ? null : new Guid(offer.Product.Id);
    }

    /// <summary>
    /// Sends one license update that can remove one sku, assign one sku with excluded plans, or
    /// both. When both are null, the update is posted with neither list set.
    /// </summary>
    public async Task ChangeLicensesOfUsers(Guid tenantId, string userPrincipalName, string? userId,
        Guid? productSkuIdToAssign, Guid? productSkuIdToRemove,
        IEnumerable<string>? excludedPlans = null)
    {
        userId = await GetUserIdIfRequired(tenantId, userPrincipalName, userId);
        var licenseUpdate = new LicenseUpdate();
        var assignments = new List<LicenseAssignment>();
        if (productSkuIdToRemove != null)
            licenseUpdate.LicensesToRemove = new List<string> { productSkuIdToRemove.Value.ToString() };
        if (productSkuIdToAssign != null)
        {
            var assignment =
                new LicenseAssignment {SkuId = productSkuIdToAssign.Value.ToString(), ExcludedPlans = excludedPlans};
            assignments.Add(assignment);
            licenseUpdate.LicensesToAssign = assignments;
        }

        await RestApiCalls.PostAsync($"{RootUrl}/customers/{tenantId}/users/{userId}/licenseUpdates", licenseUpdate);
    }

    /// <summary>
    /// Reassigns the same sku with a new list of excluded plans, which changes the enabled service
    /// plans without removing the license.
    /// </summary>
    public async Task ChangeLicenseServicePlans(Guid tenantId, string userPrincipalName, string? userId,
        Guid? productSkuId, IEnumerable<string>? excludedPlans)
    {
        userId = await GetUserIdIfRequired(tenantId, userPrincipalName, userId);
        var licenseUpdate = new LicenseUpdate();
        var assignments = new List<LicenseAssignment>();

        if (productSkuId != null)
        {
            var assignment =
                new LicenseAssignment {SkuId = productSkuId.Value.ToString(), ExcludedPlans = excludedPlans};
            assignments.Add(assignment);
            licenseUpdate.LicensesToAssign = assignments;
        }

        await RestApiCalls.PostAsync($"{RootUrl}/customers/{tenantId}/users/{userId}/licenseUpdates", licenseUpdate);
    }

    /// <summary>
    /// Offer lookups are scoped to the partner's billing country, which is fetched on first use.
    /// </summary>
    public async Task<O365Offer> GetOfferDetails(string offerId)
    {
        var res = await GetObjectByUriAsync<Offer>("offers/" + offerId + "?country=" + Country);
        var result = new O365Offer
        {
            OfferId = res.Id, 
            DisplayName = res.Name, 
            IsAddOn = res.IsAddOn,
            OfferUrl = res.Uri.ToString(), 
            UnitType = res.UnitType, 
            PrerequisiteOffersIds = res.PrerequisiteOffers.ToList()
        };
        return result;
    }

    /// <summary>
    /// Maps every offer in the partner country's catalog the same way GetOfferDetails maps a single
    /// offer.
    /// </summary>
    public async Task<O365Offer[]> GetOffersDetails()
    {
        var res = await GetObjectByUriAsync<ResourceCollection<Offer>>("offers?country=" + Country);
        var result = res.Items.Select(offer => new O365Offer
        {
            OfferId = offer.Id,
            DisplayName = offer.Name,
            IsAddOn = offer.IsAddOn,
            OfferUrl = offer.Uri.ToString(),
            UnitType = offer.UnitType,
            PrerequisiteOffersIds = offer.PrerequisiteOffers.ToList()
        }).ToArray();
        return result;
    }
    
    /// <summary>
    /// Static, so every client instance in the process shares these entries. The key holds country,
    /// target view, product and sku. Expired entries are never removed, only overwritten when the
    /// next successful lookup for the same key stores a new value.
    /// </summary>
    private static readonly ConcurrentDictionary<string, (string CatalogItemId, DateTime Expires)> _catalogItemIdCache = new();
    private static readonly TimeSpan CatalogItemIdCacheTtl = TimeSpan.FromHours(12);

    /// <summary>
    /// Resolves a catalog item id in three requests: product, sku, then availabilities. A missing
    /// product or sku returns an empty string early. Only non-empty results are cached, for twelve
    /// hours measured in UTC, so a lookup that finds nothing repeats all the requests on every
    /// call.
    /// </summary>
    private async Task<string> GetProductCatalogItemId(string country, string productId, string skuId, string unitType)
    {
        // A unit type of exactly "Software" selects the Software catalog view; any other value
        // uses OnlineServices. The view is part of the cache key.
        var targetView = unitType == "Software" ? "Software" : "OnlineServices";
        var cacheKey = $"{country}|{targetView}|{productId}|{skuId}";

        if (_catalogItemIdCache.TryGetValue(cacheKey, out var cached) && cached.Expires > DateTime.UtcNow)
            return cached.CatalogItemId;

        var product = await GetObjectByUriOrDefaultAsync<PartnerCenter.Offers.Product>($"products/{productId}?country={country}&targetView={targetView}");
        if (product == null) return string.Empty;

        var sku = await GetObjectByUriOrDefaultAsync<Sku>($"products/{productId}/skus/{skuId}?country={country}");
        if (sku == null) return string.Empty;

        var availabilities = await GetObjectByUriAsync<ResourceCollection<Availability>>($"products/{productId}/skus/{sku.Id}/availabilities?country={country}");
        // The first availability whose product and sku both match, ignoring case, supplies the
        // catalog item id.
        var availability = availabilities.Items.FirstOrDefault(a => a.ProductId.EqualsCI(productId) && a.SkuId.EqualsCI(skuId));
        var id = availability?.CatalogItemId ?? string.Empty;
        if (!string.IsNullOrEmpty(id))
            _catalogItemIdCache[cacheKey] = (id, DateTime.UtcNow.Add(CatalogItemIdCacheTtl));
        return id;
    }
}
