using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.Core.WebDavPortal.Server.Security;

/// <summary>
/// The "InstanceMaintenanceBasic" scheme of InstanceMaintenanceController: the Enterprise Server calls with Basic
/// credentials whose password is the access token that this instance registered (encrypted) in
/// WebDavPortalInstances at start-up; the user name only names the caller.
/// </summary>
public class InstanceMaintenanceAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
{
    private readonly WebDavPortalInstanceRegistration _registration;

    public InstanceMaintenanceAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options,
        ILoggerFactory logger,
        UrlEncoder encoder,
        WebDavPortalInstanceRegistration registration)
        : base(options, logger, encoder)
    {
        _registration = registration;
    }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        if (!Request.Headers.ContainsKey("Authorization"))
        {
            return Task.FromResult(AuthenticateResult.NoResult());
        }

        string username;
        string receivedToken;
        try
        {
            AuthenticationHeaderValue authHeader = AuthenticationHeaderValue.Parse(Request.Headers.Authorization);
            if (!"Basic".Equals(authHeader.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authHeader.Parameter ?? ""));
            int separator = credentials.IndexOf(':');
            username = credentials[..separator];
            receivedToken = credentials[(separator + 1)..];
        }
        catch
        {
            return Task.FromResult(AuthenticateResult.Fail("Invalid Authorization Header"));
        }

        // Compared in fixed time, so the time taken tells nothing about how much of the token matched.
        if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(receivedToken),
                Encoding.UTF8.GetBytes(_registration.AccessToken)))
        {
            return Task.FromResult(AuthenticateResult.Fail("Invalid access token"));
        }

        ClaimsIdentity identity = new ClaimsIdentity([new Claim(ClaimTypes.Name, username)], Scheme.Name);
        AuthenticationTicket ticket = new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name);
        return Task.FromResult(AuthenticateResult.Success(ticket));
    }
}
