/*
 * Tells a caller without a session what kind of public link a code refers to. It asks the
 * PublicLinks proxy with the link and the caller's IP, then maps the reply into a UI response.
 */
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.PublicLinks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared;

[Authorize]
[ApiController]
[Route("api/Shared/[controller]/[action]")]
public class PublicLinksController : ControllerBaseExt, IPublicLinksController
{
    public PublicLinksController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    [AllowAnonymous]
    public async Task<PublicLinkTypeResponseUi?> GetPublicLinkType(string link)
    {
        var clientIP = GetClientIP();

        var response = await Proxies.PublicLinks.GetPublicLinkTypeAsync(link, clientIP);
        // The proxy reply is converted by the ToPublicLinkTypeResponseUi mapping extension.
        return response.ToPublicLinkTypeResponseUi();
    }

    private string GetClientIP()
    {
        return HttpRequestHelper.GetClientIP(Request);
    }
}
