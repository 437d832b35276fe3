/*
 * Receives the OAuth authorization server's form post, keeps the posted fields server-side and
 * sends the browser back to the client app's system settings page. It stores the fields in session
 * under a new random key and puts only that key in a cookie named by SmtpOAuthSessionKey.
 * AuthProcessFinish in the SMTP controller later reads the session entry back by such a key.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using NodaTime;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Utilities;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

[Route("api/")]
[ApiController]
public class SystemSettingsOAuthController : ControllerBaseExt
{
    private readonly IClock _clock;

    public SystemSettingsOAuthController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IClock clock) : base(proxies, authorizedUser)
    {
        _clock = clock;
    }
    [Route("SmtpOAuthV2")]
    [HttpPost]
    public async Task SmtpOAuth()
    {
        RedirectToUi(SmtpServerSettingsModel.SmtpOAuthSessionKey);
        // Nothing is awaited in this action, so it finishes with an already completed task.
        await Task.CompletedTask;
    }
    private void RedirectToUi(string oAuthSessionKey)
    {
        // A fresh random GUID in "D" format for each callback, so two authorization attempts never
        // share a session entry.
        var sessionKey = SecurityUtils.CreateSecureGuid().ToString("D", CultureInfo.InvariantCulture);
        var redirectUrl = UrlInfo.BuildUrl(Consts.Control.SystemSettings_Index);

        // Fields are joined as key=value pairs with '&', e.g. code=abc and state=xyz give
        // "code=abc&state=xyz". AuthProcessFinish splits this string on '&' again.
        var dataStr = string.Join("&", Request.Form.Keys.Select(o => $"{o}={Request.Form[o]}")); //get this to session, so nobody can read it

        // The cookie expires 60 seconds after the injected clock's current instant and is sent
        // only over HTTPS.
        var cookie = new CookieOptions
        {
            Expires = _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(60),
            Secure = true
        };
        Response.Cookies.Append(oAuthSessionKey, sessionKey, cookie);

        HttpContext.Session.SetString(sessionKey, dataStr);
        Response.Redirect(ToClientAppUrl(redirectUrl));
    }

}
