/*
 * Runs the OAuth authorization-code flow that lets an organization sync Google domain shared
 * contacts. GetAuthorizationUrl builds the consent URL from the org's stored client id and sets a
 * nonce cookie. After the browser returns, AuthorizationProcessFinish hands the code to the
 * organizations proxy with the same redirect URI and scope. GetRefreshTokenState then reports
 * whether a usable refresh token is on file.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Server.Services.Google;

public class GoogleApiService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    private const string GoogleApiAuthUrl = "https://accounts.google.com/o/oauth2/v2/auth";

    /// <summary>
    /// Template whose localhost origin GetGoogleApiRedirectUri swaps for the portal URL, leaving
    /// /api/GoogleApiOAuth/ as the path.
    /// </summary>
    private const string GoogleApiRedirectUrlLocal = "http://localhost/api/GoogleApiOAuth/";
    private const string GoogleApiDomainSharedContactsScope = "https://www.google.com/m8/feeds/contacts/";
    /// <summary>
    /// Cookie name under which OAuth2Utils keeps the state nonce; it is public so code outside this
    /// class can read the same cookie.
    /// </summary>
    public const string OAuthNonceCookie = "GoogleApiOAuthNonce";

    public GoogleApiService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }
    
    /// <summary>
    /// The state carries "userId,packageId,orgItemId,nonce" comma-separated so the callback can tell
    /// which org to finish; e.g. user 5, package 12, org 40 gives state=5,12,40 and the nonce. The
    /// nonce is kept in this browser's cookie for the callback to match. Values are appended
    /// without URL encoding.
    /// </summary>
    public async Task<string> GetAuthorizationUrl(
        int userId, int packageId, int orgItemId, HttpContext httpContext, string portalUrl)
    {
        var googleApiSettings = await _proxyProvider.Organizations
            .GetOrganizationGeneralSettingsExtendedAsync(orgItemId);
        string redirectUri = GetGoogleApiRedirectUri(portalUrl);

        // Task.FromResult only wraps a string that is already built; the settings lookup above is
        // the only real asynchronous work.
        return await Task.FromResult(
            GoogleApiAuthUrl +
            "?access_type=offline" +
            "&response_type=code" +
            "&prompt=select_account consent" +
            "&client_id=" + googleApiSettings.GoogleDomainSharedContactsSyncClientId +
            "&redirect_uri=" + redirectUri +
            "&scope=" + GoogleApiDomainSharedContactsScope +
            $"&state={userId},{packageId},{orgItemId},{OAuth2Utils.CreateStateNonce(httpContext, OAuthNonceCookie)}"
        );
    }

    public async Task AuthorizationProcessFinish(
        int orgItemId, string authorizationCode, string portalUrl)
    {
        // The authorization URL also builds its redirect_uri through GetGoogleApiRedirectUri, and
        // OAuth code exchange requires the two values to match.
        var redirectUri = GetGoogleApiRedirectUri(portalUrl);
        
        bool success = await _proxyProvider.Organizations
            .CompleteGoogleApiAuthorizationAsync(
                orgItemId, new [] { GoogleApiDomainSharedContactsScope },
                authorizationCode, redirectUri);
        
        // The proxy reports failure only as false, which becomes an ApiException for the caller.
        if (!success)
        {
            throw new ApiException("Failed to retrieve refresh token from Google Api.");
        }
    }
    
    public async Task<GoogleApiRefreshTokenState> GetRefreshTokenState(int orgItemId)
    {
        var googleApiSettings = await _proxyProvider.Organizations
            .GetOrganizationGeneralSettingsExtendedAsync(orgItemId);

        // The blank-token test applies only when the org does not opt to reuse an existing token.
        // With that flag set, verification runs even if no token is stored.
        if (googleApiSettings == null ||
           (!googleApiSettings.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken &&
            string.IsNullOrWhiteSpace(googleApiSettings.GoogleDomainSharedContactsSyncClientRefreshToken)))
        {
            return GoogleApiRefreshTokenState.NoRefreshTokenExists;
        }

        // Verification is left to the proxy, and a false result maps to Failed rather than
        // NoRefreshTokenExists.
        bool hasValidGoogleApiRefreshToken = await _proxyProvider.Organizations
            .VerifyOrgGoogleDomainSharedContactsSyncClientRefreshTokenAsync(orgItemId);
        return hasValidGoogleApiRefreshToken
            ? GoogleApiRefreshTokenState.Ok
            : GoogleApiRefreshTokenState.Failed;
    }
    
    /// <summary>
    /// The replacement ignores case, so a template origin in any casing is still swapped for
    /// portalUrl.
    /// </summary>
    public static string GetGoogleApiRedirectUri(string portalUrl) =>
        GoogleApiRedirectUrlLocal.Replace("http://localhost", portalUrl, StringComparison.CurrentCultureIgnoreCase);
}
