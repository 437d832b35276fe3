/*
 * Serves the endpoints of an OAuth-style authorization code flow for automation clients, and every
 * endpoint can be reached without signing in. Authorize checks the response type and the client's
 * redirect URI, then sends the browser to a sign-in page with the original parameters re-encoded.
 * CreateRedirectUri asks the proxy for the URL that returns the user to the client, which its log
 * describes as issuing the authorization code after sign-in. Token hands the form fields to the
 * auth proxy, which exchanges a code or refresh token for tokens.
 */
using System.Net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.OAuth;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Controllers.AutomationIntegration;

namespace TalleRex.Core.WebPortal.Server.Controllers.AutomationIntegration;

/// <summary>
/// AllowAnonymous on the class makes every action reachable without a signed-in user, including
/// CreateRedirectUri.
/// </summary>
[AllowAnonymous]
[ApiController]
[Route("api/AutomationIntegration/[controller]/[action]")]
public class AutomationAuthController : ControllerBaseExt, IAutomationAuthController
{
    private readonly ILogger<AutomationAuthController> _logger;

    public AutomationAuthController(
        IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser,
        ILogger<AutomationAuthController> logger) : base(proxyProvider, authorizedUser)
    {
        _logger = logger;
    }

    /// <summary>
    /// A template beginning with "/" is not combined with the class route, so this action is served
    /// at that absolute path.
    /// </summary>
    [HttpGet("/automation/authorize")]
    public async Task<IActionResult> Authorize(
        [FromQuery(Name = "response_type")] string responseType,
        [FromQuery(Name = "client_id")] string clientId,
        [FromQuery(Name = "redirect_uri")] string redirectUri,
        [FromQuery(Name = "state")] string state,
        [FromQuery(Name = "scope")] string scope)
    {
        _logger.LogInformation(
            "Automation OAuth authorize requested. response_type={ResponseType} client_id={ClientId} redirect_uri={RedirectUri} scope={Scope}",
            responseType,
            clientId,
            redirectUri,
            scope);

        // The comparison is exact and case-sensitive, so "Code" or a missing value is rejected.
        if (responseType != "code")
        {
            _logger.LogWarning(
                "Automation OAuth authorize rejected: unsupported response_type={ResponseType} for client_id={ClientId}. Only 'code' is supported.",
                responseType,
                clientId);
            return BadRequest("Unsupported response_type. Use 'code'.");
        }

        // The redirect URI is checked before anything else is done with it, so an unregistered URI
        // never receives a redirect from this endpoint.
        var isValidUri = await Proxies.AutomationIntegration.ValidateRedirectUriAsync(
            clientId,
            redirectUri);

        if (!isValidUri)
        {
            _logger.LogWarning(
                "Automation OAuth authorize rejected: no registered redirect URI matches. client_id={ClientId} redirect_uri={RedirectUri}. Add this exact value to the connector's Redirect URIs, or correct the client id.",
                clientId,
                redirectUri);
            return BadRequest("Invalid client_id or redirect_uri");
        }

        // Each value is URL-encoded so that reserved characters cannot split the query; for
        // example, a redirect_uri of "cb?a=1&b=2" travels as "cb%3Fa%3D1%26b%3D2". The
        // response_type parameter is not forwarded, because only "code" gets this far.
        var redirectToLoginUrl =
            $"/automation-auth/login?" +
            $"client_id={WebUtility.UrlEncode(clientId)}&" +
            $"redirect_uri={WebUtility.UrlEncode(redirectUri)}&" +
            $"state={WebUtility.UrlEncode(state)}&" +
            $"scope={WebUtility.UrlEncode(scope)}";

        _logger.LogInformation(
            "Automation OAuth authorize accepted for client_id={ClientId}, sending the user to sign in.",
            clientId);

        return Redirect(redirectToLoginUrl);
    }

    [HttpPost("/automation/token")]
    [Consumes("application/x-www-form-urlencoded")]
    [AllowAnonymous]
    public async Task<IActionResult> Token(
        [FromForm(Name = "grant_type")] string grantType,
        [FromForm(Name = "client_id")] string? clientId,
        [FromForm(Name = "client_secret")] string? clientSecret,
        [FromForm(Name = "redirect_uri")] string? redirectUri,
        [FromForm(Name = "code")] string? code,
        [FromForm(Name = "refresh_token")] string? refreshToken)
    {
        // Only whether the secret, code and refresh token were supplied is logged, never their
        // values.
        _logger.LogInformation(
            "Automation OAuth token requested. grant_type={GrantType} client_id={ClientId} redirect_uri={RedirectUri} secret_supplied={SecretSupplied} code_supplied={CodeSupplied} refresh_token_supplied={RefreshTokenSupplied}",
            grantType,
            clientId,
            redirectUri,
            !string.IsNullOrEmpty(clientSecret),
            !string.IsNullOrEmpty(code),
            !string.IsNullOrEmpty(refreshToken));

        // All checks of the grant type, client credentials, code and refresh token happen inside
        // the proxy; this action only relays the result.
        var result = await Proxies.AutomationAuth.TokenAsync(
            grantType,
            clientId,
            clientSecret,
            redirectUri,
            code,
            refreshToken);

        if (!result.IsSuccess)
        {
            // This branch assumes a failed result carries at least one error, because it indexes
            // Errors[0] directly.
            _logger.LogWarning(
                "Automation OAuth token exchange failed. grant_type={GrantType} client_id={ClientId} error={Error} error_description={ErrorDescription}",
                grantType,
                clientId,
                result.Errors[0].Name,
                result.Errors[0].Description);

            // The anonymous object's member names set the JSON fields, so the body reads {"error":
            // ..., "error_description": ...}.
            return BadRequest(new
            {
                error = result.Errors[0].Name,
                error_description = result.Errors[0].Description,
            });
        }

        _logger.LogInformation(
            "Automation OAuth token issued. grant_type={GrantType} client_id={ClientId}",
            grantType,
            clientId);

        return Ok(result.Value);
    }

    /// <summary>
    /// There is no explicit route here, so the class template applies; under ApiController
    /// inference the simple-typed parameters bind from the query string.
    /// </summary>
    [HttpPost]
    public async Task<string> CreateRedirectUri(string clientId, string redirectUri, string state)
    {
        try
        {
            var redirectUrl = await Proxies.AutomationIntegration.CreateRedirectUriAsync(clientId, redirectUri, state);

            _logger.LogInformation(
                "Automation OAuth authorization code issued for client_id={ClientId}, returning the user to redirect_uri={RedirectUri}.",
                clientId,
                redirectUri);

            return redirectUrl;
        }
        catch (Exception ex)
        {
            // The failure is logged with the client and redirect URI, and then `throw;` rethrows
            // the original exception with its stack, so the caller still sees the error.
            _logger.LogError(
                ex,
                "Automation OAuth authorization code could not be issued after sign-in. client_id={ClientId} redirect_uri={RedirectUri}",
                clientId,
                redirectUri);
            throw;
        }
    }
}
