/*
 * Runs an OAuth sign-in for a Partner Center partner application in two halves.
 * GetAuthProcessStartUrl stores the partner fields in the user's Azure policy settings, sets a
 * nonce cookie, and returns an authorize URL asking for both an id token and a code.
 * AuthProcessFinish receives what came back, checks the id token against the partner and client
 * ids, requires a code, and hands the code to the MicrosoftOnline proxy to obtain a refresh token.
 * Both halves take their redirect address from GetRedirectUrl. OAuth requires the code exchange to
 * send the same redirect_uri as the authorize request, so the portal address given to each half
 * must match.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Server.Services.Settings.Policies.Azure
{
    public class AzureCspPolicyService : IScopedService
    {
        public AzureCspPolicyService(IProxyProvider proxies, UserSettingsService userSettingsService)
        {
            _proxies = proxies;
            _userSettingsService = userSettingsService;
        }

        private readonly IProxyProvider _proxies;
        private readonly UserSettingsService _userSettingsService;


        private const string RedirectUrlLocal = "http://localhost/api/AzureOAuthV2/";

        /// <summary>
        /// Adds the Partner Center API default scope to the OpenID and offline_access scopes.
        /// </summary>
        public const string Scope = "openid offline_access https://api.partnercenter.microsoft.com/.default";
        public const string OAuthNonceCookie = "AzureCspOAuthNonce";

        /// <summary>
        /// In this flow the client secret and its UseExisting flag are copied straight into the
        /// settings. The AIP flow instead saves its secret through a separate proxy call.
        /// </summary>
        internal async Task<string> GetAuthProcessStartUrl(AzureCspPolicyFullModel modelFromUi, HttpContext httpContext,
            string portalUrl, int userId)
        {
            // Only the four partner fields are overwritten. The AIP fields and anything else in
            // the Azure policy are kept.
            var settings = await _userSettingsService.GetUserSettings<AzureCspPolicyFullModel>(userId, TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_POLICY);

            settings.PartnerApplicationClientSecret = modelFromUi.PartnerApplicationClientSecret;
            settings.UseExistingPartnerAppSecret = modelFromUi.UseExistingPartnerAppSecret;
            settings.PartnerId = modelFromUi.PartnerId;
            settings.PartnerApplicationClientId = modelFromUi.PartnerApplicationClientId;

            await _userSettingsService.UpdateUserSettings(userId, TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_POLICY, settings, Control.UserAccountPolicySettings_EditSettings);

            // The state carries the user and this nonce, kept in this browser's cookie for the callback to match.
            var nonce = OAuth2Utils.CreateStateNonce(httpContext, OAuthNonceCookie);
            var redirectUrl = GetRedirectUrl(portalUrl);
            // id_token+code returns an id token, which AuthProcessFinish validates, together with
            // a code. PartnerId is passed to GetOAuthBaseUrl where the AIP flow passes a tenant
            // id.
            var url = await Task.FromResult(OAuth2Utils.GetOAuthBaseUrl(modelFromUi.PartnerId) +
                $"?client_id={modelFromUi.PartnerApplicationClientId}&response_type=id_token+code" +
                $"&redirect_uri={redirectUrl}" +
                $"&response_mode=form_post" +
                $"&scope={Scope}" +
                $"&state={Uri.EscapeDataString($"{userId}|{nonce}")}" +
                $"&nonce={nonce}" +
                $"&prompt=login" +
                $"&login_hint={Uri.EscapeDataString(modelFromUi.PartnerUserName ?? string.Empty)}");

            return url;
        }

        public static string GetRedirectUrl(string portalUrl)
        {
            return RedirectUrlLocal.Replace("http://localhost", portalUrl);
        }

        /// <summary>
        /// The checks run in order: id token, then code presence, then token exchange. Each failure
        /// throws ApiException. baseUrl must be the same portal address used at the start so the
        /// rebuilt redirect URL matches.
        /// </summary>
        public async Task AuthProcessFinish(int userId, string authCode, string idToken, string baseUrl, string partnerId, string partnerApplicationClientId)
        {
            // ValidateIdToken is given the partner id and the client id. When it returns false,
            // the code is never sent to the proxy.
            if (!OAuth2Utils.ValidateIdToken(idToken, partnerId, partnerApplicationClientId))
            {
                throw new ApiException(LocalizationHelper.Localize<AzureCspPolicyService>(this, "Invalid id token"));
            }

            if (string.IsNullOrWhiteSpace(authCode))
            {
                throw new ApiException("The Microsoft login did not return an authorization code.");
            }

            // The proxy reports success as a bool, and false is turned into an ApiException below.
            var result = await _proxies.MicrosoftOnline.CompletePartnerCenterAuthorizationAsync(userId, authCode, GetRedirectUrl(baseUrl));

            if (!result)
            {
                throw new ApiException("Failed to retrieve the refresh token from Microsoft.");
            }
        }
    }
}
