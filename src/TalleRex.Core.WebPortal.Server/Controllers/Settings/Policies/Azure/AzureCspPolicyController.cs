/*
 * Manages a user's Azure CSP policy. It loads and saves the policy as user settings, saves the AIP
 * client secret through the proxy, checks the Partner Center refresh token and runs the Microsoft
 * sign-in flow. It also lists tenants and MSOL services for selection. GetAuthProcessStartUrl
 * hands the model built from the submitted UI values to AzureCspPolicyService to obtain the login
 * URL. AuthProcessFinish later parses the login response kept in the session and passes the code,
 * ID token, partner id and partner application client id to the same service. Policies are stored
 * as AzureCspPolicyFullModel, and GetAzureCspPolicySettings maps them back to the UI type.
 */
using TalleRex.Core.WebPortal.Dto.Shared;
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
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Extensions;
using TalleRex.EnterpriseServer.Base.Servers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
    /// <summary>
    /// The actions are POSTs under api/Settings/Policies/Azure/AzureCspPolicy/{action} and need an
    /// authenticated user.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Settings/Policies/Azure/[controller]/[action]")]
    public class AzureCspPolicyController : ControllerBaseExt, IAzureCspPolicyController
    {
        private readonly UserSettingsService _userSettingsService;
        private readonly AzureCspPolicyService _azureCspPolicyService;

        public AzureCspPolicyController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            UserSettingsService userSettingsService,
            AzureCspPolicyService azureCspPolicyService
            ) : base(proxies, authorizedUser)
        {
            _userSettingsService = userSettingsService;
            _azureCspPolicyService = azureCspPolicyService;
        }

        [HttpPost]
        public async Task<AzureCspPolicyUi> GetAzureCspPolicySettings(int userId)
        {
            // The value stored under AZURE_POLICY is used as the key for the full model.
            // GetRefreshTokenState uses the same value as the storage key for the refresh token
            // secret.
            var settingsStorageKey = await _userSettingsService.GetUserSettings(userId, UserSettings.AZURE_POLICY);
            var modelFull = await _userSettingsService.GetUserSettings<AzureCspPolicyFullModel>(userId, settingsStorageKey);
            var result = WebMapper.ToAzureCspPolicyUi(modelFull);

            // The flag is true only when AIP is enabled and the proxy holds a client secret.
            // Because of short-circuiting, the proxy is not asked when AIP is off.
            result.UseExistingAipAppSecret = modelFull.AipEnabled
                && await Proxies.MicrosoftOnline.HasAipClientSecretAsync();

            return result;
        }

        [HttpPost]
        public async Task SaveAzureCspPolicySettings(int userId, AzureCspPolicyUi policyUi)
        {
            var policyFromUi = GetAzureCspPolicyFull(policyUi);

            // The settings are written first, so if saving the secret throws, the updated policy
            // is already stored.
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.AZURE_POLICY, policyFromUi,
                Control.UserAccountPolicySettings_EditSettings);

            // The secret is sent only when AIP is on, the user is not keeping the existing secret,
            // and a non-blank secret was entered. For example, AipEnabled true,
            // UseExistingAipAppSecret false and a secret of "   " sends nothing.
            if (policyFromUi is { AipEnabled: true, UseExistingAipAppSecret: false }
                && !policyFromUi.AipAppClientSecret.IsNullOrWhiteSpace())
            {
                await Proxies.MicrosoftOnline.SaveAipClientSecretAsync(policyFromUi.AipAppClientSecret, policyFromUi.AipAppClientId);
            }
        }

        /// <summary>
        /// This is the single UI-to-storage conversion, shared by SaveAzureCspPolicySettings and
        /// GetAuthProcessStartUrl.
        /// </summary>
        private AzureCspPolicyFullModel GetAzureCspPolicyFull(AzureCspPolicyUi policyUi)
        {
            return WebMapper.ToAzureCspPolicyFullModel(policyUi);
        }

        [HttpPost]
        public async Task<RefreshTokenState> GetRefreshTokenState(int userId)
        {
            var settingsStorageKey = await _userSettingsService.GetUserSettings(userId, UserSettings.AZURE_POLICY);

            // Whether a token exists is answered by SecretSettingsRegistry under the policy's
            // storage key, not by the proxy.
            var hasRefreshToken = SecretSettingsRegistry.IsStored(settingsStorageKey, UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_CENTER_REFRESH_TOKEN);

            // Verification always runs, but its result matters only when a token is stored.
            var isVerified = await Proxies.MicrosoftOnline.VerifyRefreshTokenAsync();

            // A stored token that verifies gives Ok, and one that fails gives Failed. With no
            // stored token the result is NoRefreshTokenExists even if verification succeeded.
            return (isVerified, hasRefreshToken) switch
            {
                (true, true) => RefreshTokenState.Ok,
                (false, true) => RefreshTokenState.Failed,
                _ => RefreshTokenState.NoRefreshTokenExists
            };
        }

        [HttpPost]
        public async Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi ui, int userId)
        {
            var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
            // The service receives the model built from the submitted UI values, not the saved
            // settings.
            var modelFromUi = GetAzureCspPolicyFull(ui);
            var startUrl = await _azureCspPolicyService.GetAuthProcessStartUrl(modelFromUi, HttpContext, baseUrl, userId);

            return startUrl;
        }

        [HttpPost]
        public async Task AuthProcessFinish(int userId, string authSessionKey)
        {
            try
            {
                // Response pairs are parsed as in the other sign-in flow; the code is everything
                // after its "code=" prefix.
                var session = HttpContext.Session.GetString(authSessionKey);
                if (session == null)
                    throw new ApiException("The Microsoft login response was not found in the session.");
                var sessionData = session.Split('&').ToArray();
                var authCode = sessionData.FirstOrDefault(o => o.StartsWith("code="))
                    ?.Substring("code=".Length);
                var idToken = sessionData.FirstOrDefault(o => o.StartsWith("id_token="))
                    ?.Split('=').Last();
                // When there is no id_token pair, the service receives an empty string rather than
                // null.
                idToken ??= string.Empty;

                OAuth2Utils.CheckErrorsInAuthResponse(sessionData);

                // The stored policy supplies PartnerId and PartnerApplicationClientId for
                // completing the authorization.
                var model = await _userSettingsService
                    .GetUserSettings<AzureCspPolicyFullModel>(userId, UserSettings.AZURE_POLICY);
                var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
                await _azureCspPolicyService.AuthProcessFinish(userId, authCode, idToken, baseUrl, model.PartnerId, model.PartnerApplicationClientId);
            }
            finally
            {
                // The session entry is removed whether the flow succeeds or throws, so each stored
                // login response is used at most once.
                HttpContext.Session.Remove(authSessionKey);
            }
        }

        [HttpPost]
        public async Task<ListItem[]> GetWatchListTenants(int userId)
        {
            var organizations = await Proxies.Organizations.GetOrganizationsWithO365SettingsAsync(userId);
            // Each organization becomes a ListItem with its Id as the string Value and its Name as
            // the Text.
            return organizations.Select(o => new ListItem
            {
                Value = o.Id.ToString(),
                Text = o.Name
            }).ToArray();
        }

        [HttpPost]
        public async Task<ListItem[]> GetMsolServices(int effectiveUserId)
        {
            // Services are listed for effectiveUserId, and each ServiceId becomes the string
            // Value.
            var msolServices = await Proxies.MicrosoftOnline.GetAllMsolServicesAsync(effectiveUserId);
            return msolServices.Select(s => new ListItem
            {
                Value = s.ServiceId.ToString(),
                Text = s.ServiceName
            }).ToArray();
        }

        [HttpPost]
        public async Task TestMsolService(int msolServiceId)
        {
            var result = await Proxies.MicrosoftOnline.VerifyServiceSettingsAsync(msolServiceId);

            // Only the first error code becomes the exception message. If ErrorCodes is empty, the
            // message is null.
            if (!result.IsSuccess)
                throw new ApiException(result.ErrorCodes.FirstOrDefault());
        }
    }
}
