/*
 * Runs the SMTP OAuth setup for the settings UI. GetRefreshTokenState turns two backend checks
 * into one RefreshTokenState. GetAuthProcessStartUrl passes the model and the portal's public base
 * URL to SmtpSettingsService. AuthProcessFinish then reads the callback data that
 * SystemSettingsOAuthController stored in session and extracts the authorization code. It
 * exchanges the code through CompleteSmtpAuthorizationAsync and always deletes the session entry
 * afterwards.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

[Authorize]
[ApiController]
[Route("api/Settings/[controller]/[action]")]
public class SystemSettingsSmtpController : ControllerBaseExt, ISystemSettingsSmtpController
{
    private readonly SmtpSettingsService _smtpSettingsService;

    public SystemSettingsSmtpController(IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        SmtpSettingsService smtpSettingsService) : base(proxies, authorizedUser)
    {
        _smtpSettingsService = smtpSettingsService;
    }

    [HttpPost]
    public async Task<RefreshTokenState> GetRefreshTokenState()
    {
        var hasRefreshToken = await Proxies.System.HasSmtpRefreshTokenAsync();
        var checkResult = await Proxies.System.CheckSmtpRefreshTokenAsync();

        // Truth table: check passes with a token gives Ok, check fails with a token gives Failed.
        // Without a stored token the result is NotSet, whatever the check returned.
        var state = checkResult
            ? hasRefreshToken
                ? RefreshTokenState.Ok
                : RefreshTokenState.NotSet
            : hasRefreshToken
                ? RefreshTokenState.Failed
                : RefreshTokenState.NotSet;

        return state;
    }
    [HttpPost]
    public async Task<string> GetAuthProcessStartUrl(SmtpServerSettingsModel modelFromUi)
    {
        var publicUrl = await PortalAddress.PublicBaseUrlAsync(Request);
        var result = await _smtpSettingsService.GetAuthProcessStartUrl(modelFromUi, HttpContext, publicUrl);
        return result;
    }

    [HttpPost]
    public async Task AuthProcessFinish(string authSessionKey)
    {
        try
        {
            var sessionData = HttpContext.Session.GetString(authSessionKey);
            // A missing entry, e.g. after the cookie's minute or a second call with the same key,
            // ends here. The finally block still runs.
            if (sessionData == null)
                throw new ApiException("The authorization session has expired or was not found.");
            var responseFromAuthServer = sessionData.Split('&').ToList();
            // Takes the first entry starting with "code=", ignoring case, and strips that prefix.
            // For example "code=abc&state=x" gives "abc". If no entry matches, the result is null.
            var authCode = responseFromAuthServer.Find(o => o.StartsWith("code=", StringComparison.InvariantCultureIgnoreCase))
                ?.Substring("code=".Length);

            // The error check runs before the missing-code test, so any exception it throws takes
            // precedence over the missing-code message.
            OAuth2Utils.CheckErrorsInAuthResponse([..responseFromAuthServer]);
            if (string.IsNullOrWhiteSpace(authCode))
                throw new ApiException("The Microsoft login did not return an authorization code.");

            var publicUrl = await PortalAddress.PublicBaseUrlAsync(Request);
            // The redirect URL is built from the same public base URL that GetAuthProcessStartUrl
            // receives, and is sent along with the code in the exchange.
            var redirectUrl = SmtpSettingsService.GetRedirectUrl(publicUrl);
            
            var gotRefreshToken = await Proxies.System.CompleteSmtpAuthorizationAsync(authCode, redirectUrl);
            if (!gotRefreshToken)
                throw new ApiException("Failed to retrieve the refresh token from Microsoft.");

            authCode = null; //deleting the AuthCode for security reasons
        }
        finally
        {
            // The entry is removed on success and on every exception, so a stored code can be used
            // only once.
            HttpContext.Session.Remove(authSessionKey);
        }
    }
}
