/*
 * Returns service health overviews for an item by passing itemId to the MicrosoftOnline proxy and
 * mapping each entry with WebMapper.ToServiceHealthUi.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Microsoft365/[controller]/[action]")]
    public class ServiceHealthController : ControllerBase, IServiceHealthController
    {
        /// <summary>
        /// The class derives from ControllerBase rather than ControllerBaseExt, so it holds its own
        /// proxy reference and takes no authorized-user provider.
        /// </summary>
        private readonly IProxyProvider Proxies;

        public ServiceHealthController(IProxyProvider proxies)
        {
            Proxies = proxies;
        }

        [HttpPost]
        public async Task<ServiceHealthUi[]> GetHealthOverviews(int itemId)
        {
            var healthOverviews = await Proxies.MicrosoftOnline.GetHealthOverviewsAsync(itemId);

            return healthOverviews.ToArray(WebMapper.ToServiceHealthUi);
        }
    }
}
