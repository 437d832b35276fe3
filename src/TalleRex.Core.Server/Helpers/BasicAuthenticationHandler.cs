/*
 * Authenticates requests with the Basic scheme against one configured password. The Authorization
 * header is decoded into user and password, and the password is accepted either as plain text or
 * as its SHA-1 Base64 digest. On success it issues a principal named after the supplied user, and
 * failures are logged with short digest hints.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using TalleRex.Core.Server.Models;

namespace TalleRex.Core.Server.Helpers;

public class BasicAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
{
    private readonly SecuritySettings _settings;

    public BasicAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options,
        ILoggerFactory logger,
        UrlEncoder encoder,
        SecuritySettings settings)
        : base(options, logger, encoder)
    {
        _settings = settings;
    }

    /// <summary>
    /// Returns the Base64 form of the SHA-1 digest of the UTF-8 bytes, which is the format the
    /// stored password may take.
    /// </summary>
    private static string SHA1(string plainText)
    {
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        HashAlgorithm hashAlgorithm = System.Security.Cryptography.SHA1.Create();
        byte[] hashBytes = hashAlgorithm.ComputeHash(plainTextBytes);
        return Convert.ToBase64String(hashBytes);
    }

    /// <summary>
    /// Produces the first three characters of the Base64 digest followed by "***", or "(empty)" for
    /// a null or empty password.
    /// </summary>
    private static string GetHashHint(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            return "(empty)";
        }

        string hash = SHA1(password);
        return hash[..3] + "***";
    }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // With no header, NoResult leaves the decision to other schemes or the authorization
        // challenge instead of failing outright.
        if (!Request.Headers.ContainsKey("Authorization"))
        {
            return Task.FromResult(AuthenticateResult.NoResult());
        }

        string username;
        bool success = false;
        try
        {
            AuthenticationHeaderValue authHeader = AuthenticationHeaderValue.Parse(Request.Headers["Authorization"]);
            byte[] credentials = Convert.FromBase64String(authHeader.Parameter);
            // A split limit of 2 keeps colons inside the password, so "admin:p:w" gives user
            // "admin" and password "p:w". A header with no colon, invalid Base64 or no parameter
            // throws, and the catch turns that into an "Invalid Authorization Header" failure.
            string[] creds = System.Text.Encoding.UTF8.GetString(credentials).Split(':', 2);
            username = creds[0];

            string receivedPassword = creds[1];
            // The configured Password may hold either the plain password or its SHA1 Base64 form.
            // Either match authenticates.
            success = (receivedPassword == _settings.Password) || (SHA1(receivedPassword) == _settings.Password);

            if (!success)
            {
                IPAddress remoteIp = Request.HttpContext.Connection.RemoteIpAddress;
                string receivedHint = GetHashHint(receivedPassword);
                string expectedHint = GetHashHint(_settings.Password);
                Log.Log.WriteWarning(
                    "Invalid server password from IP={0}, User='{1}', ReceivedPasswordHashHint={2}, ExpectedPasswordHashHint={3}",
                    remoteIp, username, receivedHint, expectedHint);
            }
        }
        catch
        {
            return Task.FromResult(AuthenticateResult.Fail("Invalid Authorization Header"));
        }

        if (!success)
        {
            return Task.FromResult(AuthenticateResult.Fail("Invalid Password"));
        }

        // Every authenticated user gets NameIdentifier "1", and only the Name claim reflects the
        // supplied user.
        Claim[] claims =
        [
            new Claim(ClaimTypes.NameIdentifier, "1"),
            new Claim(ClaimTypes.Name, username)
        ];

        ClaimsIdentity identity = new ClaimsIdentity(claims, Scheme.Name);
        ClaimsPrincipal principal = new ClaimsPrincipal(identity);
        AuthenticationTicket ticket = new AuthenticationTicket(principal, Scheme.Name);

        return Task.FromResult(AuthenticateResult.Success(ticket));
    }
}
