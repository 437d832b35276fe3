/*
 * Receives the browser's return from Google OAuth sign-in. It checks the nonce in the state
 * against a cookie, parses the state's ids into a settings page URL, and stores the returned code
 * and error as JSON in the session under a fresh random key. That key goes back in a short-lived
 * cookie before the redirect, so the client app can find the result.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Utilities;
using TalleRex.Core.WebPortal.Controllers.Google;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Google;
using NodaTime;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Google;


/// <summary>
/// The "api/" prefix plus the action's route gives the callback path api/GoogleApiOAuth, and
/// [Authorize] lets only a signed-in portal user reach it.
/// </summary>
[Authorize]
[ApiController]
[Route("api/")]
public class GoogleApiOAuthController : ControllerBaseExt, IGoogleApiOAuthController
{
    private readonly IClock _clock;

    public GoogleApiOAuthController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IClock clock)
        : base(proxies, authorizedUser)
    {
        _clock = clock;
    }

    [HttpGet]
    [Route("GoogleApiOAuth")]
    public async Task GoogleApiOAuth()
    {
        // RedirectToUi does all the work synchronously; awaiting a completed task only keeps the
        // async Task signature.
        RedirectToUi();

        await Task.CompletedTask;
    }

    private void RedirectToUi()
    {
        var queryCollection = Request.Query;

        queryCollection.TryGetValue("code", out var code);
        queryCollection.TryGetValue("state", out var state);
        queryCollection.TryGetValue("error", out var error);

        var authorizationCode = code.ToString();
        // The state holds three comma-separated integers, the user, space and organization, in that
        // order, and then the nonce kept in this browser's cookie when the sign-in started. For
        // example "12,34,56,<nonce>". If the nonce does not match, or an id is missing or not a
        // number, an exception is thrown before a cookie or session entry is made.
        var oauthState = state.ToString().Split(',').ToArray();
        OAuth2Utils.CheckStateNonce(HttpContext, GoogleApiService.OAuthNonceCookie, oauthState.ElementAtOrDefault(3));
        // Parts 0, 1 and 2 are parsed, in that order, as organization, space and eExchange
        // organization ids; fewer than three parts throws IndexOutOfRangeException, and a
        // non-numeric part throws FormatException.
        var organizationId = int.Parse(oauthState[0], CultureInfo.InvariantCulture);
        var spaceId = int.Parse(oauthState[1], CultureInfo.InvariantCulture);
        var eExchangeOrganizationId = int.Parse(oauthState[2], CultureInfo.InvariantCulture);
        var googleApiOAuthError = error.ToString();

        var requestUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsGeneralSettings, organizationId, spaceId,
            eExchangeOrganizationId, null);

        // The cookie lives 90 seconds from the injected clock's current instant and is sent only
        // over HTTPS.
        var cookieOptions = new CookieOptions
        {
            Expires = _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(90),
            Secure = true
        };

        // A new random key for each callback serves as both the cookie value and the session entry
        // name, which links this browser to this result.
        var newOAuthKey = SecurityUtils.CreateSecureGuid().ToString("D", CultureInfo.InvariantCulture);
        
        var googleApiOAuthData = new GoogleApiOAuthData()
        {
            AuthorizationCode = authorizationCode,
            Error = googleApiOAuthError
        };

        Response.Cookies.Append("GoogleApiOAuthKey", newOAuthKey, cookieOptions);
        HttpContext.Session.SetString(newOAuthKey, JsonSerializer.Serialize(googleApiOAuthData));

        Response.Redirect(ToClientAppUrl(requestUrl));
    }
}
