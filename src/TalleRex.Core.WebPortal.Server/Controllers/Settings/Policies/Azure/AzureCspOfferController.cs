/*
 * Exposes Azure CSP offers by forwarding each call to the MicrosoftOnline proxy. WebMapper
 * converts between proxy offers and AzureCspOfferUi in each direction. The controller keeps no
 * state of its own.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
    [Authorize]
    [ApiController]
    [Route("api/Settings/Policies/Azure/[controller]/[action]")]
    public class AzureCspOfferController : ControllerBaseExt, IAzureCspOfferController
    {
        public AzureCspOfferController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser
            ) : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<AzureCspOfferUi[]> GetAzureOffers()
        {
            var offers = await Proxies.MicrosoftOnline.GetAzureOffersAsync();
            // The offer list is converted element by element with WebMapper.ToAzureCspOfferUi.
            return offers.ToArray(WebMapper.ToAzureCspOfferUi);
        }

        [HttpPost]
        public async Task<AzureCspOfferUi> GetAzureOfferById(string offerId)
        {
            var offer = await Proxies.MicrosoftOnline.GetAzureOfferByIdAsync(offerId);
            return WebMapper.ToAzureCspOfferUi(offer);
        }

        [HttpPost]
        public async Task UpdateAzureOffer(AzureCspOfferUi offer, string previousOfferId)
        {
            // The edited offer is converted back to the proxy type. previousOfferId is passed
            // alongside it rather than taken from the converted offer.
            await Proxies.MicrosoftOnline.UpdateAzureOfferAsync(WebMapper.ToAzureOffer(offer), previousOfferId);
        }
    }
}
