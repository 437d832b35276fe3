/*
 * Runs the AIP sign-in flow and reports on the AIP refresh token, all through the MicrosoftOnline
 * proxy. GetRefreshTokenState asks the proxy whether a token exists and whether it verifies, and
 * turns the two answers into a RefreshTokenState. GetAuthProcessStartUrl builds the Microsoft
 * login URL through AipPolicyService. AuthProcessFinish then reads the login response from the
 * session under the given key and exchanges its authorization code for a token. Both
 * GetRefreshTokenState and AuthProcessFinish write their outcome to the shared
 * AipTokenHealthCache.
 */
#nullable disable
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using Microsoft.ApplicationInsights;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
    /// <summary>
    /// Every action is a POST under api/Settings/Policies/Azure/AipPolicy/{action} and needs an
    /// authenticated user.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Settings/Policies/Azure/[controller]/[action]")]
    public class AipPolicyController : ControllerBaseExt, IAipPolicyController
    {
        private readonly UserSettingsService _userSettingsService;
        private readonly AipPolicyService _aipPolicyService;
        /// <summary>
        /// Holds the latest verification outcome. GetRefreshTokenState writes it only when a token
        /// exists, and AuthProcessFinish writes true after a successful exchange.
        /// </summary>
        private readonly AipTokenHealthCache _aipHealthCache;

        public AipPolicyController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            UserSettingsService userSettingsService,
            AipPolicyService aipPolicyService,
            AipTokenHealthCache aipHealthCache
            ) : base(proxies, authorizedUser)
        {
            _userSettingsService = userSettingsService;
            _aipPolicyService = aipPolicyService;
            _aipHealthCache = aipHealthCache;
        }

        [HttpPost]
        public async Task<RefreshTokenState> GetRefreshTokenState()
        {
            var hasRefreshToken = await Proxies.MicrosoftOnline.HasAipRefreshTokenAsync();
            // Verification runs even when no token is held. Its result then only affects the
            // returned state.
            var actuallyVerified = await Proxies.MicrosoftOnline.CheckAipRefreshTokenAsync();

            // With no token there is nothing to be healthy or unhealthy, so the cache keeps its
            // previous value.
            if (hasRefreshToken)
                _aipHealthCache.StoreResult(actuallyVerified);

            // A token that exists and verifies gives Ok, and one that exists but fails gives
            // Failed. With no token the result is NoRefreshTokenExists whatever verification
            // returned.
            return (actuallyVerified, hasRefreshToken) switch
            {
                (true, true) => RefreshTokenState.Ok,
                (false, true) => RefreshTokenState.Failed,
                _ => RefreshTokenState.NoRefreshTokenExists
            };
        }

        [HttpPost]
        public async Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi modelFromUi, int userId)
        {
            var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
            var startUrl = await _aipPolicyService.GetAuthProcessStartUrl(modelFromUi, HttpContext, baseUrl, userId);

            return startUrl;
        }

        [HttpPost]
        public async Task AuthProcessFinish(int userId, string authSessionKey)
        {
            try
            {
                var session = HttpContext.Session.GetString(authSessionKey);
                if (session == null)
                    throw new ApiException("The Microsoft login response was not found in the session.");
                // The session value is split into key=value pairs. For example, "code=abc&state=x"
                // gives ["code=abc", "state=x"], and authCode becomes "abc".
                var sessionData = session.Split('&').ToArray();
                // The value is everything after the "code=" prefix, so a value that itself contains
                // '=' is kept whole.
                var authCode = sessionData.FirstOrDefault(o => o.StartsWith("code="))
                    ?.Substring("code=".Length);

                // This runs before the empty-code check, so if it throws, the caller sees its
                // failure rather than the missing-code message.
                OAuth2Utils.CheckErrorsInAuthResponse(sessionData);

                // authCode is null when no "code=" pair exists and empty when the pair has no
                // value. Both are rejected.
                if (string.IsNullOrWhiteSpace(authCode))
                    throw new ApiException("The Microsoft login did not return an authorization code.");

                var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
                // The redirect URL is derived from the same public base URL that
                // GetAuthProcessStartUrl passes to the service.
                var redirectUrl = AipPolicyService.GetRedirectUrl(baseUrl);

                var success = await Proxies.MicrosoftOnline.CompleteAipAuthorizationAsync(authCode, redirectUrl);

                if (!success)
                    throw new ApiException("Failed to retrieve the refresh token from Microsoft.");

                // This is reached only when the proxy reports success, so the cache is marked
                // healthy without a separate verification call.
                _aipHealthCache.StoreResult(true);
            }
            finally
            {
                // The entry is removed on success and on every exception. A retry with the same
                // key therefore hits the not-found error and needs a new login.
                HttpContext.Session.Remove(authSessionKey);
            }
        }

        [HttpPost]
        public async Task<AipLabelUi[]> GetSensitivityLabels(int userId)
        {
            var labels = await Proxies.MicrosoftOnline.GetSensitivityLabelsAsync(userId);
            // Each label the proxy returns is converted with WebMapper.ToAipLabelUi.
            return labels.ToArray(WebMapper.ToAipLabelUi);
        }
    }
}
