/*
 * Runs the OAuth authorization for a ManageEngineSdp connection per organization and reports
 * whether a refresh token exists. GetAuthorizationUrl takes the accounts server URL from the
 * policy stored under user id 1 and the client id from the organization's general settings.
 * AuthorizationProcessFinish exchanges the returned code through the ManageEngineSdp proxy,
 * rebuilding the same redirect URI from the portal address. GetRefreshTokenState returns NonExist,
 * AlreadyExist or Authorize.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Settings.Policies;

public class ManageEngineSdpService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    private readonly UserSettingsService _userSettingsService;
	
    private const string ManageEngineSdpApiRedirectUrlLocal = "http://localhost/api/ManageEngineSdpApiOAuth/";
    /// <summary>
    /// access_type=offline together with prompt=consent asks for offline access through a fresh
    /// consent screen.
    /// </summary>
    private const string ManageEngineSdpApiScope = "SDPOnDemand.requests.ALL";
    public const string OAuthNonceCookie = "ManageEngineSdpOAuthNonce";

    public ManageEngineSdpService(IProxyProvider proxyProvider, UserSettingsService userSettingsService)
    {
        _proxyProvider = proxyProvider;
        _userSettingsService = userSettingsService;
    }

    public async Task<string> GetAuthorizationUrl(int userId, int packageId, int orgItemId, HttpContext httpContext, string portalUrl)
    {
        // The policy is always read from user 1's settings, whatever userId is passed in.
        var manageEngineSdpPolicy = await GetManageEngineSdpPolicy();

        var organizationSettings = await _proxyProvider.Organizations.GetOrganizationGeneralSettingsExtendedAsync(orgItemId);

        var redirectUrl = GetManageEngineSdpApiRedirectUri(portalUrl);
		
        // TrimEnd('/') keeps a configured trailing slash from doubling before /oauth/v2/auth. The
        // state for user 7, package 3 and organization 12 reads "7,3,12," followed by the nonce.
        var url = await Task.FromResult(
            $"{manageEngineSdpPolicy.AccountsServerUrl.TrimEnd('/')}/oauth/v2/auth?response_type=code&client_id={organizationSettings.ManageEngineSdpClientId}" +
            $"&scope={ManageEngineSdpApiScope}&access_type=offline&prompt=consent" +
            $"&state={userId},{packageId},{orgItemId},{OAuth2Utils.CreateStateNonce(httpContext, OAuthNonceCookie)}" + // sending the ids back to the callback url, with a nonce kept in this browser's cookie that the callback matches before it uses them.
            $"&redirect_uri={redirectUrl}");

        return url;
    }

    /// <summary>
    /// portalUrl must equal the one used for the authorization URL, because the code exchange sends
    /// this rebuilt redirect URI.
    /// </summary>
    public async Task AuthorizationProcessFinish(int orgItemId, string authorizationCode, string portalUrl)
    {
        var redirectUrl = GetManageEngineSdpApiRedirectUri(portalUrl);

        var result = await _proxyProvider.ManageEngineSdp.CompleteManageEngineSdpAuthorizationAsync(orgItemId, authorizationCode, redirectUrl);

        if (!result)
        {
            throw new ApiException("Failed to retrieve refresh token from ManageEngine.");
        }
    }

    /// <summary>
    /// Missing settings, or a blank token without the reuse flag, give NonExist without calling the
    /// proxy. Otherwise the proxy check decides: true gives AlreadyExist, false gives Authorize.
    /// </summary>
    public async Task<ManageEngineSdpRefreshTokenState> GetRefreshTokenState(int orgItemId)
    {
        var organizationSettings = await _proxyProvider.Organizations.GetOrganizationGeneralSettingsExtendedAsync(orgItemId);
        if (organizationSettings == null
            || (!organizationSettings.UseExistingManageEngineSdpClientRefreshToken
                && string.IsNullOrWhiteSpace(organizationSettings.ManageEngineSdpClientRefreshToken)))
        {
            return ManageEngineSdpRefreshTokenState.NonExist;
        }

        var hasRefreshTokenForOrganization = await _proxyProvider.ManageEngineSdp.VerifyManageEngineSdpClientRefreshTokenAsync(orgItemId);

        return hasRefreshTokenForOrganization
            ? ManageEngineSdpRefreshTokenState.AlreadyExist
            : ManageEngineSdpRefreshTokenState.Authorize;
    }

    /// <summary>
    /// Unlike the Azure services, the prefix match here ignores case under the current culture.
    /// </summary>
    public static string GetManageEngineSdpApiRedirectUri(string portalUrl)
    {
        return ManageEngineSdpApiRedirectUrlLocal.Replace("http://localhost", portalUrl,
            StringComparison.CurrentCultureIgnoreCase);
    }

    private async Task<ManageEngineSdpPolicyUi> GetManageEngineSdpPolicy()
    {
        // A missing policy becomes an empty model, so the caller always gets an object back.
        return await _userSettingsService.GetUserSettings<ManageEngineSdpPolicyUi>(1, UserSettings.MANAGE_ENGINE_SDP_POLICY) ?? new ManageEngineSdpPolicyUi();
    }
}
