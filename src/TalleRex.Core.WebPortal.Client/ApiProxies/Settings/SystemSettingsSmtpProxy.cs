/*
 * Maps the SMTP settings controller contract onto POST calls under Settings/SystemSettingsSmtp
 * through the ProxyBase helpers, with a pair of overloads per operation that differ only in
 * forwarding the caller's cancellation token and timeout or null for both. The class keeps no
 * fields, so nothing here ties the string returned by GetAuthProcessStartUrl to the session key
 * later given to AuthProcessFinish; that link and the order of the calls are up to the caller and
 * the server.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings
{
    public class SystemSettingsSmtpProxy : ProxyBase<ISystemSettingsSmtpController>, ISystemSettingsSmtpController
    {
        public SystemSettingsSmtpProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {
        }

        public async Task<RefreshTokenState> GetRefreshTokenState()
        {
            return await Post<RefreshTokenState>("Settings/SystemSettingsSmtp/GetRefreshTokenState", new object(), null, null);
        }

        public async Task<RefreshTokenState> GetRefreshTokenState(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<RefreshTokenState>("Settings/SystemSettingsSmtp/GetRefreshTokenState", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the whole settings model as the body, unlike GetRefreshTokenState, which sends an
        /// empty object.
        /// </summary>
        public async Task<string> GetAuthProcessStartUrl(SmtpServerSettingsModel modelFromUi)
        {
            return await Post<string>("Settings/SystemSettingsSmtp/GetAuthProcessStartUrl", modelFromUi, null, null);
        }

        public async Task<string> GetAuthProcessStartUrl(SmtpServerSettingsModel modelFromUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Settings/SystemSettingsSmtp/GetAuthProcessStartUrl", modelFromUi, cancellationToken, timeout);
        }

        /// <summary>
        /// The session key string alone forms the body.
        /// </summary>
        public async Task AuthProcessFinish(string authSessionKey)
        {
            await Post("Settings/SystemSettingsSmtp/AuthProcessFinish", authSessionKey, null, null);
        }

        public async Task AuthProcessFinish(string authSessionKey, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/SystemSettingsSmtp/AuthProcessFinish", authSessionKey, cancellationToken, timeout);
        }
    }
}
