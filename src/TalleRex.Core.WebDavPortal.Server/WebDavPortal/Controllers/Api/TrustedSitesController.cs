/*
 * Returns the URLs of the trusted sites in the organization device settings for the caller's
 * device, after a standard access check rather than the service-level one.
 */
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.WebDavPortal.Controllers.Api
{
    public class TrustedSitesController : BaseApiController
    {
        public TrustedSitesController(ApiAuthManager authenticationService, IProxyProvider proxyProvider)
            : base(proxyProvider, authenticationService)
        {
        }

        /// <summary>
        /// Always null; passed as the item argument of the settings lookup.
        /// </summary>
        private static readonly int? DeviceOwnItem = null;

        [HttpPost]
        public async Task<IActionResult> GetTrustedSites(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);

            var orgSettings = await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(model.DeviceGuid, DeviceOwnItem);

            // Missing settings or a missing list yield an empty URL array rather than null.
            var sites = orgSettings?.TrustedSites ?? [];

            return Ok(sites.Select(o => o.Url).ToArray());
        }
    }
}
