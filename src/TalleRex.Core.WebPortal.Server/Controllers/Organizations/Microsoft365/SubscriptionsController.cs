/*
 * Lists an organization's software subscriptions with package quota limits attached, and forwards
 * activate, cancel and auto-renew requests to the MicrosoftOnline proxy. The listing joins two
 * sources: the organization item's subscriptions filtered to product type "Software", and the
 * package's software quotas, whose names are "Mos.O." followed by an offer id. Offers with
 * allocated quota but no subscription yet are appended as zero-quantity entries so they can be
 * activated. The three actions raise an exception through ApiExceptionHelper when the proxy
 * reports failure.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Microsoft365/[controller]/[action]")]
    public class SubscriptionsController : ControllerBaseExt, ISubscriptionsController
    {
        public SubscriptionsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        public async Task<MosSubscriptionUi[]> GetSoftwareSubscriptions(int orgItemId, int packageId)
        {
            // The filter is an exact, case-sensitive comparison with "Software".
            var subscriptions = await SimpleTableDataHelper.Where(Proxies.MicrosoftOnline.GetMosSubscriptionsAsync(orgItemId), s => s.ProductType == "Software");

            var quotas = await Proxies.MicrosoftOnline.GetPackageSoftwareQuotasAsync(packageId);

            var mosSubscriptions = subscriptions.ToArray(WebMapper.ToMosSubscriptionUi).ToList();
            foreach (var group in mosSubscriptions.GroupBy(s => s.OfferId))
            {
                // Quotas are matched by exact name. An offer with no matching quota gets an
                // allocation of 0, so it can never be activated.
                var allocated = quotas.FirstOrDefault(q => q.QuotaName == "Mos.O." + group.Key)?.QuotaAllocatedValue ?? 0;
                // The limit applies to the summed quantity of all subscriptions that share an
                // offer. For example, quantities 2 and 3 against an allocation of 6 give 5 < 6, so
                // activation is allowed, while an allocation of 5 blocks it.
                var canActivate = group.Sum(s => s.Quantity) < allocated;
                foreach (var s in group)
                {
                    s.QuotaAllocated = allocated;
                    s.CanActivate = canActivate;
                }
            }

            // Offer ids are compared case-insensitively here when deciding which quota offers
            // already have a subscription.
            var existingOfferIds = mosSubscriptions.Select(s => s.OfferId).ToHashSet(StringComparer.OrdinalIgnoreCase);
            // The query is lazy and runs during the loop below; only quotas with a positive
            // allocation become candidates.
            var availableOfferIds = quotas.Where(q => q.QuotaAllocatedValue > 0)
                .Select(q => q.QuotaName.Substring("Mos.O.".Length))
                .Where(offerId => !existingOfferIds.Contains(offerId));

            foreach (var offerId in availableOfferIds)
            {
                var offer = await Proxies.MicrosoftOnline.GetO365OfferByIdAsync(offerId);
                // Offers that the proxy cannot find are left out of the result.
                if (offer == null) continue;
                // The quota is certain to exist because offerId was taken from its name.
                var quota = quotas.First(q => q.QuotaName == "Mos.O." + offerId);
                mosSubscriptions.Add(new MosSubscriptionUi
                {
                    OfferId = offerId,
                    FriendlyName = offer.DisplayName,
                    ProductType = "Software",
                    Quantity = 0,
                    QuotaAllocated = quota.QuotaAllocatedValue,
                    CanActivate = true,
                });
            }

            return mosSubscriptions.ToArray();
        }

        public async Task ActivateSoftwareSubscription(int orgItemId, string offerId)
        {
            var result = await Proxies.MicrosoftOnline.ActivateSoftwareSubscriptionAsync(orgItemId, offerId);
            // Failure is reported by throwing, so a call that completes means success.
            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        public async Task CancelSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId)
        {
            var result = await Proxies.MicrosoftOnline.CancelSoftwareSubscriptionAsync(orgItemId, offerId, subscriptionId);
            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        public async Task EnableAutoRenewSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId)
        {
            var result = await Proxies.MicrosoftOnline.EnableAutoRenewSoftwareSubscriptionAsync(orgItemId, offerId, subscriptionId);
            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }
}
