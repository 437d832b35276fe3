/*
 * Builds the authorize URL that starts an OAuth 2.0 authorization-code sign-in for the AIP app.
 * GetAuthProcessStartUrl first saves the AIP fields from the UI into the user's Azure policy
 * settings. It saves a client secret only when one was typed. It then sets a nonce cookie and
 * assembles the query string. GetRedirectUrl turns the fixed local callback path into an address
 * under the portal.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Consts;
using System.Net.Http;

namespace TalleRex.Core.WebPortal.Server.Services.Settings.Policies.Azure
{
    public class AipPolicyService : IScopedService
    {
        public AipPolicyService(IProxyProvider proxies, IHttpClientFactory httpClientFactory, UserSettingsService userSettingsService)
        {
            _proxies = proxies;
            _httpClientFactory = httpClientFactory;
            _userSettingsService = userSettingsService;
        }

        private readonly IProxyProvider _proxies;
	 
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly UserSettingsService _userSettingsService;

        private const string RedirectUrlLocal = "http://localhost/api/AipOAuthV2/";

        /// <summary>
        /// offline_access is the OpenID Connect scope that asks for a refresh token alongside the
        /// sign-in.
        /// </summary>
        public const string Scope = "openid offline_access";
        /// <summary>
        /// Cookie name handed to OAuth2Utils.CreateStateNonce. It differs from the Azure CSP and
        /// ManageEngineSdp cookie names, so each flow keeps its own nonce.
        /// </summary>
        public const string OAuthNonceCookie = "AipOAuthNonce";

        public async Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi modelFromUi, HttpContext httpContext, string portalUrl, int userId)
        {
            var settings = await _userSettingsService.GetUserSettings<AzureCspPolicyFullModel>(userId, TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_POLICY);

            // The whole Azure policy object was read, and only the AIP fields are overwritten, so
            // the partner fields stored in the same settings survive the update.
            settings.AipTenantId = modelFromUi.AipTenantId;
            settings.AipAppClientId = modelFromUi.AipAppClientId;
            settings.AipEnabled = modelFromUi.AipEnabled;
            settings.AipAppDisplayName = modelFromUi.AipAppDisplayName;
            settings.AipAccountName = modelFromUi.AipAccountName;

            await _userSettingsService.UpdateUserSettings(userId, TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_POLICY, settings, Control.UserAccountPolicySettings_EditSettings);

            // If the reuse flag is set, or the secret field is blank or whitespace, the stored
            // secret is left as it is.
            if (!modelFromUi.UseExistingAipAppSecret && !string.IsNullOrWhiteSpace(modelFromUi.AipAppClientSecret))
                await _proxies.MicrosoftOnline.SaveAipClientSecretAsync(modelFromUi.AipAppClientSecret, modelFromUi.AipAppClientId);

            // The state carries the user and this nonce, kept in this browser's cookie for the callback to match.
            var nonce = OAuth2Utils.CreateStateNonce(httpContext, OAuthNonceCookie);

            var redirectUrl = GetRedirectUrl(portalUrl);

            // Task.FromResult only wraps a string built synchronously. User values are
            // URI-escaped. State is "userId|nonce", so user 42 with nonce n becomes "42%7Cn".
            // form_post makes the code come back as a POST form to the redirect URL, and
            // prompt=login forces a fresh sign-in.
            var url = await Task.FromResult(OAuth2Utils.GetOAuthBaseUrl(modelFromUi.AipTenantId) +
                   $"?client_id={Uri.EscapeDataString(modelFromUi.AipAppClientId ?? string.Empty)}&response_type=code" +
                   $"&redirect_uri={Uri.EscapeDataString(redirectUrl)}" +
                   $"&response_mode=form_post" +
                   $"&scope={Uri.EscapeDataString(Scope)}" +
                   $"&state={Uri.EscapeDataString($"{userId}|{nonce}")}" +
                   $"&nonce={nonce}" +
                   $"&prompt=login" +
                   $"&login_hint={Uri.EscapeDataString(modelFromUi.AipAccountName ?? string.Empty)}");

            return url;
        }

        /// <summary>
        /// Replace is ordinal and case-sensitive, so a portal address P yields P followed by
        /// /api/AipOAuthV2/.
        /// </summary>
        public static string GetRedirectUrl(string portalUrl)
        {
            return RedirectUrlLocal.Replace("http://localhost", portalUrl);
        }
    }
}
