/*
 * Receives the form POST that completes tenant admin OAuth and sends the browser back to the
 * organization's O365 settings page. It reads user, package, exchange and org ids from the
 * pipe-delimited `state` field. It stores the whole posted form in session and drops the exchange
 * id in a short-lived cookie, both under `TenantAdminOAuthKey`, before redirecting.
 */
using System.Globalization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using NodaTime;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure.AzureSettings;

[Route("api/")]
[ApiController]
public class OAuthController : ControllerBaseExt
{
    private readonly IClock _clock;

    public OAuthController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IClock clock) : base(
        proxies, authorizedUser)
    {
        _clock = clock;
    }

    [Route("TenantAdminOAuthV2")]
    [HttpPost]
    public async Task TenantAdminOAuth()
    {
        var state = Request.Form["state"].ToString();
        // Expected state layout: index 0 userId, 1 packageId, 2 exchId, 5 orgId; indices 3 and 4
        // are not read. For example, "7|3|ex|a|b|42" yields userId 7, packageId 3 and orgId 42.
        // Fewer than six parts or a non-numeric id makes this action throw.
        var userInfos = state.Split('|').ToArray();
        var userId = int.Parse(userInfos[0], CultureInfo.InvariantCulture);
        var packageId = int.Parse(userInfos[1], CultureInfo.InvariantCulture);
        var exchId = userInfos[2];
        var orgId = int.Parse(userInfos[5], CultureInfo.InvariantCulture);
        var redirect = UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsO365Settings, orgId, packageId,
            userId);
        // Rebuilds the form as key=value pairs joined by &; the values are not URL-encoded.
        var requestForm = string.Join("&", Request.Form.Keys.Select(o => $"{o}={Request.Form[o]}"));
        HttpContext.Session.SetString(AzureSettingsModel.TenantAdminOAuthKey, requestForm);
        // The cookie lives 30 seconds past the injected clock's current instant and is sent only
        // over HTTPS.
        var co = new CookieOptions
        {
            Expires = _clock.GetCurrentInstant()
                .ToDateTimeOffset().AddSeconds(30),
            Secure = true
        };
        Response.Cookies.Append(AzureSettingsModel.TenantAdminOAuthKey, exchId, co);
        Response.Redirect(ToClientAppUrl(redirect));
        // Nothing is awaited in this action; this only satisfies the async signature.
        await Task.CompletedTask;
    }
}
