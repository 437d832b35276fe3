/*
 * Handles the browser's return from the ManageEngine SDP OAuth sign-in. It reads the authorization
 * code and the comma-separated state from the query string, and passes the fourth state field to
 * OAuth2Utils.CheckStateNonce along with the nonce cookie name. It rebuilds the settings page URL
 * from the first three state fields. It stores the code in session under a random key, and sends
 * that key to the browser in a short-lived cookie. Finally it redirects to the client app.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.ManageEngineSdp;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Base.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NodaTime;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.ManageEngineSdp
{
    [ApiController]
    [Route("api/")]
    [Authorize]
	public class ManageEngineSdpAuthController : ControllerBaseExt, IManageEngineSdpAuthController
	{
        private readonly IClock _clock;

        public ManageEngineSdpAuthController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IClock clock) : 
			base(proxies, authorizedUser)
        {
            _clock = clock;
        }

        [HttpGet]
        [Route("ManageEngineSdpApiOAuth")]
        public async Task ManageEngineSdpApiOAuth()
        {
            // The action itself returns nothing. The result reaches the browser as the redirect,
            // cookie and session entry that RedirectToPolicy sets on the current context.
            RedirectToPolicy();

            await Task.CompletedTask;
        }

        private void RedirectToPolicy()
        {
            var queryParams = Request.Query;
            queryParams.TryGetValue("code", out var code);
            queryParams.TryGetValue("state", out var state);
            var authCode = code.ToString();
            // The state is expected to hold "panelType,userId,section,nonce". For example,
            // "2,15,3,xyz" gives panelType 2, userId 15 and section 3. A missing or non-numeric
            // part makes the matching int.Parse throw, while a missing fourth part reaches the
            // nonce check as null.
            var pars = state.ToString().Split(',').ToArray();
            OAuth2Utils.CheckStateNonce(HttpContext, ManageEngineSdpService.OAuthNonceCookie, pars.ElementAtOrDefault(3));
            var panelType = int.Parse(pars[0], CultureInfo.InvariantCulture);
            var userId = int.Parse(pars[1], CultureInfo.InvariantCulture);
            var section = int.Parse(pars[2], CultureInfo.InvariantCulture);

            string url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsGeneralSettings, panelType, userId, section);

            // The cookie lasts 90 seconds from the injected clock's current instant. Because
            // Secure is set, the browser only sends it over HTTPS.
            var options = new CookieOptions
            {
                Expires = _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(90),
                Secure = true
            };

            // The cookie carries only the random key, never the code itself, and the code stays
            // server-side in session. The "D" format gives the hyphenated GUID text.
            var randomKey = SecurityUtils.CreateSecureGuid().ToString("D", CultureInfo.InvariantCulture);

            Response.Cookies.Append("ManageEngineSdpPolicyOAuthKey", randomKey, options);
            HttpContext.Session.SetString(randomKey, authCode);

            Response.Redirect(ToClientAppUrl(url));
        }
    }
}
