/*
 * Starts an OAuth sign-in whose scope covers the Outlook service, for SMTP mail.
 * GetAuthProcessStartUrl writes the tenant, app client id and account name into the "SmtpSettings"
 * system settings group. It saves a newly typed client secret and returns an authorize URL
 * carrying a random nonce. Unlike the policy services, it sets no nonce cookie and sends no state
 * parameter. GetRedirectUrl maps /api/SmtpOAuthV2/ onto the portal address.
 */
using System.Security.Cryptography;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.System;
using NodaTime;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings
{
    using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

    public class SmtpSettingsService : IScopedService
    {
        public SmtpSettingsService(IProxyProvider proxies, IClock clock)
        {
            _proxies = proxies;
            _clock = clock;
        }

        private IProxyProvider _proxies;

        private IClock _clock;

        private const string RedirectUrlLocal = "http://localhost/api/SmtpOAuthV2/";

        /// <summary>
        /// Requests the Outlook .default scope together with email, openid and offline_access.
        /// offline_access is what asks for a refresh token.
        /// </summary>
        public static string Scope => "email openid offline_access https://outlook.office.com/.default";
        public async Task<string> GetAuthProcessStartUrl(
            SmtpServerSettingsModel modelFromUi,
            HttpContext httpContext, string portalAddress)
        {
            // This is a read-modify-write of the whole group, so keys other than the three set
            // below keep their stored values.
            var settings = await _proxies.System.GetSystemSettingsAsync("SmtpSettings");

            settings[SystemSettings.SmtpAppTenantId] = modelFromUi.RefreshToken.TenantId;
            settings[SystemSettings.SmtpAppClientId] = modelFromUi.RefreshToken.AppClientId;
            settings[SystemSettings.SmtpRefreshTokenAccountName] = modelFromUi.RefreshToken.AccountName;

            await _proxies.System.SetSystemSettingsAsync("SmtpSettings", settings);

            // This is the same test as SystemSecrets.ShouldSaveSmtpClientSecret: the secret is
            // saved only when it was typed and the reuse flag is off.
            if (!modelFromUi.RefreshToken.UseExistingAppSecret
                && !string.IsNullOrWhiteSpace(modelFromUi.RefreshToken.AppClientSecret))
            {
                await _proxies.System.SaveSmtpClientSecretAsync(modelFromUi.RefreshToken.AppClientSecret, modelFromUi.RefreshToken.AppClientId);
            }

            // Generate a random number for the "nonce" parameter
            var nonce = RandomNumberGenerator.GetInt32(int.MaxValue);

            var redirectUrl = GetRedirectUrl(portalAddress);

            // Every value is URI-escaped, and a null redirect URL or account name becomes empty.
            var url = await Task.FromResult(OAuth2Utils.GetOAuthBaseUrl(modelFromUi.RefreshToken.TenantId) +
                   $"?client_id={Uri.EscapeDataString(modelFromUi.RefreshToken.AppClientId ?? string.Empty)}&response_type=code" +
                   $"&redirect_uri={Uri.EscapeDataString(redirectUrl ?? string.Empty)}" +
                   $"&response_mode=form_post" +
                   $"&scope={Uri.EscapeDataString(Scope)}" +
                   $"&nonce={nonce}" +
                   $"&prompt=login" +
                   $"&login_hint={Uri.EscapeDataString(modelFromUi.RefreshToken.AccountName ?? string.Empty)}");
            return url;
        }

        public static string GetRedirectUrl(string portalAddress)
        {
            // The prefix match ignores case with invariant culture.
            return RedirectUrlLocal.Replace("http://localhost", portalAddress,
                StringComparison.InvariantCultureIgnoreCase);
        }
    }

}
