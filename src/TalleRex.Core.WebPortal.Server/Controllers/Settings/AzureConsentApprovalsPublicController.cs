/*
 * Lets a consent approval be read and decided through a link code alone, without a signed-in user.
 * Both actions call Proxies.MicrosoftOnlineOpen with the link code and the caller's IP from
 * HttpRequestHelper.GetClientIP. The controller adds no checks of its own.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    /// <summary>
    /// The class-level Authorize is overridden on each action by AllowAnonymous, so both endpoints
    /// here can be reached without authentication.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public class AzureConsentApprovalsPublicController : ControllerBaseExt, IAzureConsentApprovalsPublicController
    {
        public AzureConsentApprovalsPublicController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser) { }

        [HttpPost]
        [AllowAnonymous]
        public async Task<AzureConsentApprovalUi> GetByLink(string linkCode)
        {
            var result = await Proxies.MicrosoftOnlineOpen.GetConsentApprovalByLinkAsync(linkCode, HttpRequestHelper.GetClientIP(Request));
            // A null from the service becomes a null response instead of being passed to the
            // mapper.
            return result == null ? null : WebMapper.ToAzureConsentApprovalUi(result);
        }

        [HttpPost]
        [AllowAnonymous]
        public async Task<string> DecideByLink(string linkCode, bool approve, string comment)
        {
            // A null comment becomes an empty string before the call, and the service's string
            // reply is returned unchanged.
            var result = await Proxies.MicrosoftOnlineOpen.DecideConsentByLinkAsync(linkCode, approve, comment ?? string.Empty, HttpRequestHelper.GetClientIP(Request));
            return result;
        }
    }
}
