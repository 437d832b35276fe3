/*
 * Helpers for the Microsoft identity platform sign-in flow. They build the authorize address for a
 * tenant and validate an ID token against the tenant's published signing keys, reporting whether
 * it records multi-factor sign-in. They also pair the state nonce sent out with a browser cookie
 * and turn an error in the returned parameters into an ApiException. The class holds no state
 * beyond AuthBaseUrl, from which every address here is built.
 */
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Globalization;
using System.Security.Claims;
using TalleRex.Base.Utilities;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Server.Services;

public class OAuth2Utils
{
    // Microsoft's sign-in address: the portal server's Program sets it from its configuration's MicrosoftCloud:Login.
    public static string AuthBaseUrl { get; set; } = "https://login.microsoftonline.com";
    public const string Oauth20Authorize = "oauth2/v2.0/authorize";
    public const string Oauth2Authorize = "oauth2/authorize";
    public const string Oauth20TokenApiVersion = "oauth2/v2.0/token";
    public const string GrantType = "authorization_code";

    public static string GetOAuthBaseUrl(string tenantId)
    {
        // Uses the v1 authorize path, e.g. tenant "abc" gives AuthBaseUrl +
        // "/abc/oauth2/authorize".
        return $"{AuthBaseUrl}/{tenantId}/{Oauth2Authorize}";
    }

        public static bool ValidateIdToken(string idToken, string tenantId, string appClientId)
    {
        var openIdConfigurationUrl = $"{AuthBaseUrl}/{tenantId}/.well-known/openid-configuration";
        // The discovery fetch requires HTTPS only when AuthBaseUrl itself is an https address.
        var configurationManager = new ConfigurationManager<OpenIdConnectConfiguration>(
            openIdConfigurationUrl, new OpenIdConnectConfigurationRetriever(), new HttpDocumentRetriever { RequireHttps = AuthBaseUrl.StartsWith("https:") });
        var openIdConfig = configurationManager.GetConfigurationAsync().Result;
        var issuer = openIdConfig.Issuer;
        var signingKeys = openIdConfig.SigningKeys;

        var tokenHandler = new JwtSecurityTokenHandler();
        var validationParameters = new TokenValidationParameters
        {
            ValidAudiences = [appClientId],
            ValidIssuers = [issuer, issuer + "/v2.0"],
            IssuerSigningKeys = signingKeys
        };
        // A token that fails the signature, audience, issuer or default lifetime checks throws
        // here rather than returning false.
        tokenHandler.ValidateToken(idToken, validationParameters, out var validatedToken);

        var jwtToken = (JwtSecurityToken)validatedToken;
        // True only when some amr claim is exactly "mfa"; a valid token without one returns false.
        var hasMfaClaim = jwtToken.Claims.Any(claim => claim.Type == "amr" && claim.Value == "mfa");

        return hasMfaClaim;
    }

    /// <summary>
    /// Makes the unguessable part of a sign-in's state and keeps it in a short-lived cookie of the
    /// browser that starts the sign-in. SameSite=None lets it come back on a form_post callback too.
    /// </summary>
    public static string CreateStateNonce(HttpContext httpContext, string cookieName)
    {
        // The "N" format yields 32 hex digits with no hyphens.
        var nonce = SecurityUtils.CreateSecureGuid().ToString("N", CultureInfo.InvariantCulture);
        httpContext.Response.Cookies.Append(cookieName, nonce, new CookieOptions
        {
            HttpOnly = true,
            Secure = true,
            SameSite = SameSiteMode.None,
            MaxAge = TimeSpan.FromMinutes(15)
        });
        return nonce;
    }

    /// <summary>
    /// Accepts a callback only when its state's nonce is the one kept for this browser by
    /// CreateStateNonce; the kept nonce is discarded either way.
    /// </summary>
    public static void CheckStateNonce(HttpContext httpContext, string cookieName, string nonce)
    {
        var keptNonce = httpContext.Request.Cookies[cookieName];
        // Deleted before the comparison, so a nonce can be used at most once even when the check
        // fails; the Secure and SameSite settings repeat those it was set with.
        httpContext.Response.Cookies.Delete(cookieName, new CookieOptions { Secure = true, SameSite = SameSiteMode.None });
        // A missing cookie, such as one past its 15-minute lifetime or one from another browser,
        // fails just like a mismatch; the comparison is ordinal.
        if (string.IsNullOrEmpty(keptNonce) || !string.Equals(keptNonce, nonce, StringComparison.Ordinal))
        {
            throw new ApiException("The sign-in answer does not belong to a sign-in started in this browser.");
        }
    }

    public static void CheckErrorsInAuthResponse(string[] authOptionsArray)
    {
        // Each entry is a key=value piece; e.g. ["code=x", "error=access_denied",
        // "error_description=Denied"] throws with Caption "access_denied" and Message "Denied",
        // while an array with no error entry returns normally.
        var errorName = authOptionsArray.FirstOrDefault(o => o.StartsWith("error="))?.Split('=').Last();
        if (!string.IsNullOrEmpty(errorName))
        {
            var aggregatedErrorMessage = authOptionsArray.FirstOrDefault(o => o.StartsWith("error_description="))
                ?.Split('=').Last();

            throw new ApiException(new ApiError
            {
                Caption = errorName,
                Message = aggregatedErrorMessage ?? ""
            });
        }
    }
}
