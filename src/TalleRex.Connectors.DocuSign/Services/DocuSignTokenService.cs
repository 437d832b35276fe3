using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.DocuSign.Configuration;

namespace TalleRex.Connectors.DocuSign.Services;

/// <summary>
/// Issues and caches DocuSign access tokens for <b>JWT Grant</b>, DocuSign’s
/// two-legged service-account flow.
///
/// There is no user present to sign in, so the application signs a JSON Web Token
/// with its own RSA private key and presents it to DocuSign, which impersonates the
/// nominated user and returns a bearer token directly.
///
/// The assertion carries:
///   <list type="bullet">
///     <item><c>iss</c> — the integration key (client id) of the app</item>
///     <item><c>sub</c> — the GUID of the user to impersonate</item>
///     <item><c>aud</c> — the auth host with the scheme removed</item>
///     <item><c>scope</c> — the configured scopes, by default <c>signature</c> and <c>impersonation</c></item>
///     <item><c>iat</c> / <c>exp</c> — the lifetime is clamped to at most one hour</item>
///   </list>
///
/// Tokens are cached per auth server, integration key and user.
/// </summary>
public sealed class DocuSignTokenService
{
    private readonly HttpClient _httpClient;
    private readonly DocuSignOptions _options;
    private readonly ILogger<DocuSignTokenService> _logger;

    /// <summary>
    /// Tokens live for the lifetime of this instance, which is registered as a singleton, so the
    /// cache is shared by every caller in the process.
    /// </summary>
    private readonly ConcurrentDictionary<string, CachedToken> _cache = new(StringComparer.Ordinal);
    /// <summary>
    /// One semaphore per cache key, so a refresh for one identity never blocks another; entries are
    /// never removed, so there is one per identity ever seen.
    /// </summary>
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _locks = new(StringComparer.Ordinal);

    public DocuSignTokenService(
        HttpClient httpClient,
        IOptions<DocuSignOptions> options,
        ILogger<DocuSignTokenService> logger)
    {
        _httpClient = httpClient;
        _options = options.Value;
        _logger = logger;
    }

    /// <summary>
    /// The three parts are joined with '|', so a value containing '|' could make two different
    /// identities share one key.
    /// </summary>
    private static string CacheKey(string authServer, string integrationKey, string userId)
        => $"{authServer}|{integrationKey}|{userId}";

    /// <summary>
    /// Returns a usable access token for the integration, refreshing only when the
    /// cached one is inside the configured skew window or a refresh is forced.
    /// </summary>
    public async Task<DocuSignAccessToken> GetAccessTokenAsync(
        string authServer,
        string integrationKey,
        string userId,
        string privateKeyPem,
        bool forceRefresh = false,
        CancellationToken ct = default)
    {
        var key = CacheKey(authServer, integrationKey, userId);

        // Lock-free path on a warm cache.
        if (!forceRefresh && _cache.TryGetValue(key, out var cached) && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
            return cached.ToToken(fromCache: true, acquireMs: 0);

        // Only one caller per identity signs a JWT and calls DocuSign at a time; others wait here
        // and then find the fresh token on the re-check.
        var gate = _locks.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
        // Cancellation while waiting throws before the semaphore is acquired, so the finally block
        // is not reached and Release is not called.
        await gate.WaitAsync(ct);
        try
        {
            // Re-check: another waiter may have refreshed while we were queued.
            if (!forceRefresh && _cache.TryGetValue(key, out cached) && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
                return cached.ToToken(fromCache: true, acquireMs: 0);

            var stopwatch = Stopwatch.StartNew();
            // If this throws, the cache keeps whatever it held before, and the finally block still
            // releases the gate.
            var fresh = await RequestTokenAsync(authServer, integrationKey, userId, privateKeyPem, ct);
            stopwatch.Stop();

            // A forced refresh overwrites the entry even when the old token was still valid.
            _cache[key] = fresh;
            return fresh.ToToken(fromCache: false, acquireMs: stopwatch.ElapsedMilliseconds);
        }
        finally
        {
            gate.Release();
        }
    }

    /// <summary>
    /// Discards any cached token for the identity, forcing the next call to sign a
    /// fresh JWT.
    /// </summary>
    public void Invalidate(string authServer, string integrationKey, string userId)
        => _cache.TryRemove(CacheKey(authServer, integrationKey, userId), out _);

    /// <summary>
    /// Builds an authorization-code consent link rather than calling DocuSign; the state parameter
    /// is left out entirely when null or empty.
    /// </summary>
    public string BuildConsentUrl(string authServer, string integrationKey, string redirectUri, string? state = null)
        => $"{authServer.TrimEnd('/')}/oauth/auth" +
           "?response_type=code" +
           $"&scope={Uri.EscapeDataString(_options.Scopes)}" +
           $"&client_id={Uri.EscapeDataString(integrationKey)}" +
           $"&redirect_uri={Uri.EscapeDataString(redirectUri)}" +
           (string.IsNullOrEmpty(state) ? string.Empty : $"&state={Uri.EscapeDataString(state)}");

    private async Task<CachedToken> RequestTokenAsync(
        string authServer,
        string integrationKey,
        string userId,
        string privateKeyPem,
        CancellationToken ct)
    {
        var tokenEndpoint = $"{authServer.TrimEnd('/')}/oauth/token";
        var assertion = BuildSignedAssertion(authServer, integrationKey, userId, privateKeyPem);

        using var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "urn:ietf:params:oauth:grant-type:jwt-bearer",
            ["assertion"]  = assertion,
        });

        using var response = await _httpClient.PostAsync(tokenEndpoint, content, ct);
        // The body is read before the status is checked, because both the error path and the
        // success path inspect it.
        var raw = await response.Content.ReadAsStringAsync(ct);

        if (!response.IsSuccessStatusCode)
        {
            // Missing consent is recognised from the response body, not the status code.
            if (raw.Contains("consent_required", StringComparison.OrdinalIgnoreCase))
                throw new DocuSignConsentRequiredException(
                    $"DocuSign has not been granted permission to act as user '{userId}'. " +
                    "Somebody signed in to DocuSign as that administrator has to grant consent once.");

            // Computed once and reused for both the log entry and the exception message.
            var hint = Hint(raw, integrationKey, userId);
            _logger.LogError(
                "DocuSign token request FAILED ({Status}) at {TokenEndpoint} for integration key {IntegrationKey} " +
                "impersonating {UserId}. Response: {Response}. {Hint}",
                (int)response.StatusCode, tokenEndpoint, integrationKey, userId, Truncate(raw), hint);

            throw new DocuSignApiException(
                $"DocuSign token request failed ({(int)response.StatusCode}) at {tokenEndpoint} for " +
                $"integration key '{integrationKey}' impersonating '{userId}': {Truncate(raw)}. {hint}");
        }

        using var doc = JsonDocument.Parse(raw);
        var root = doc.RootElement;

        var accessToken = root.TryGetProperty("access_token", out var tokenElement)
            ? tokenElement.GetString()
            : null;

        if (string.IsNullOrEmpty(accessToken))
            throw new DocuSignApiException($"DocuSign token response contained no access_token: {Truncate(raw)}");

        // A missing or non-integer expires_in falls back to 3600 seconds.
        var expiresIn = root.TryGetProperty("expires_in", out var expiresElement) && expiresElement.TryGetInt32(out var seconds)
            ? seconds
            : 3600;

        // When the response omits scope, the configured scopes are reported as granted, so
        // GrantedScopes may list scopes DocuSign did not confirm.
        var grantedScopes = root.TryGetProperty("scope", out var scopeElement) && scopeElement.ValueKind == JsonValueKind.String
            ? (scopeElement.GetString() ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries)
            : _options.Scopes.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        // Expiry is measured from when the response was handled, not from when the request was
        // sent, so it runs slightly later than DocuSign's own clock.
        return new CachedToken(accessToken, grantedScopes, DateTimeOffset.UtcNow.AddSeconds(expiresIn));
    }

    private string BuildSignedAssertion(
        string authServer,
        string integrationKey,
        string userId,
        string privateKeyPem)
    {
        var now = DateTimeOffset.UtcNow;

        var header = new Dictionary<string, string>
        {
            ["alg"] = "RS256",
            ["typ"] = "JWT",
        };

        var claims = new Dictionary<string, object?>
        {
            ["iss"]   = integrationKey,
            ["sub"]   = userId,
            ["aud"]   = AudienceOf(authServer),
            ["scope"] = _options.Scopes,
            ["iat"]   = now.ToUnixTimeSeconds(),
            ["exp"]   = now.AddSeconds(Math.Clamp(_options.JwtLifetimeSeconds, 60, 3600)).ToUnixTimeSeconds(),
        };

        // The signing input is the base64url header and claims joined by '.'; the signature over
        // it is appended as a third segment.
        var signingInput =
            $"{Base64Url(JsonSerializer.SerializeToUtf8Bytes(header))}." +
            $"{Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims))}";

        using var rsa = ImportPrivateKey(privateKeyPem, integrationKey);
        // RS256 means an RSA signature over a SHA-256 hash with PKCS#1 v1.5 padding, matching the
        // alg set in the header.
        var signature = rsa.SignData(
            Encoding.UTF8.GetBytes(signingInput),
            HashAlgorithmName.SHA256,
            RSASignaturePadding.Pkcs1);

        return $"{signingInput}.{Base64Url(signature)}";
    }

    /// <summary>
    /// The JWT audience is the DocuSign auth host with its scheme removed, e.g.
    /// https://account-d.docusign.com → "account-d.docusign.com".
    /// </summary>
    private static string AudienceOf(string authServer)
    {
        // Strings that do not parse as absolute URIs have their scheme removed by text replacement
        // instead, e.g. "account.docusign.com/" becomes "account.docusign.com".
        if (!Uri.TryCreate(authServer, UriKind.Absolute, out var uri))
            return authServer
                .Replace("https://", string.Empty, StringComparison.OrdinalIgnoreCase)
                .Replace("http://", string.Empty, StringComparison.OrdinalIgnoreCase)
                .TrimEnd('/');

        return uri.Host;
    }

    /// <summary>
    /// Loads the RSA private key from PEM text, accepting escaped line breaks. Empty
    /// input is rejected with a readable message before the framework is consulted.
    /// </summary>
    private static RSA ImportPrivateKey(string privateKeyPem, string integrationKey)
    {
        // Escaped sequences such as a literal backslash-n, which appear when a key is stored as
        // one line, are turned into real line breaks before parsing.
        var normalised = (privateKeyPem ?? string.Empty)
            .Replace("\\r\\n", "\n", StringComparison.Ordinal)
            .Replace("\\n", "\n", StringComparison.Ordinal)
            .Replace("\r\n", "\n", StringComparison.Ordinal)
            .Trim();

        if (normalised.Length == 0)
            throw new DocuSignApiException(
                $"No RSA private key is stored for integration key '{integrationKey}'. " +
                "Re-enter the credentials on the organization's Connectors page. DocuSign shows the " +
                "private key only once, when the keypair is created — if it was not saved, generate a " +
                "new keypair on the app and paste that one.");

        var rsa = RSA.Create();
        try
        {
            rsa.ImportFromPem(normalised.AsSpan());
            return rsa;
        }
        catch (Exception ex)
        {
            // The RSA instance is disposed here because the caller never receives it on failure.
            rsa.Dispose();
            throw new DocuSignApiException(
                $"The stored private key for integration key '{integrationKey}' could not be read " +
                $"({ex.Message}). Paste the key whole, including the BEGIN and END lines. Note that this " +
                "is the RSA keypair generated on the DocuSign app, not the integration key itself and not " +
                "a secret key from an authorization-code app.");
        }
    }

    /// <summary>
    /// Maps the OAuth error code in a token endpoint response body to a hint on its
    /// likely cause, or an empty string when the code is not recognised.
    /// </summary>
    private static string Hint(string body, string integrationKey, string userId)
    {
        // Checks run in this order on the raw body, so a body naming several codes gets the hint
        // for the first one matched.
        if (body.Contains("invalid_grant", StringComparison.OrdinalIgnoreCase))
            return "'invalid_grant' means DocuSign rejected the signed assertion. In order of likelihood: " +
                   $"the impersonated user ID '{userId}' is not a GUID from this environment (a user's email " +
                   "address is the commonest wrong value, and a GUID copied from the demo account will not " +
                   "work in production); the RSA keypair on the app has been replaced since the private key " +
                   "was saved here; or this server's clock has drifted, since the assertion is time-bound.";

        if (body.Contains("invalid_client", StringComparison.OrdinalIgnoreCase))
            return $"'invalid_client' means DocuSign does not recognise integration key '{integrationKey}' on " +
                   "this account server. Check the connection's environment setting — demo and production " +
                   "integration keys are separate and never interchangeable.";

        if (body.Contains("invalid_scope", StringComparison.OrdinalIgnoreCase))
            return "'invalid_scope' means the requested scopes are not enabled on the app. A JWT Grant " +
                   "integration needs both 'signature' and 'impersonation'.";

        if (body.Contains("invalid_request", StringComparison.OrdinalIgnoreCase))
            return "'invalid_request' means DocuSign could not parse the assertion itself rather than " +
                   "disagreeing with its contents. The usual cause is a claim that is not the shape " +
                   $"DocuSign expects — most often the impersonated user ID, here '{userId}', holding " +
                   "something other than a bare GUID, such as an email address or text copied along " +
                   "with a field label.";

        return string.Empty;
    }

    /// <summary>
    /// Base64url as JWTs require: padding is dropped and '+' and '/' become '-' and '_'.
    /// </summary>
    private static string Base64Url(byte[] bytes)
        => Convert.ToBase64String(bytes)
            .TrimEnd('=')
            .Replace('+', '-')
            .Replace('/', '_');

    /// <summary>
    /// Caps response bodies at 500 characters in logs and exception messages.
    /// </summary>
    private static string Truncate(string value)
        => value.Length > 500 ? value.Substring(0, 500) : value;

    private sealed record CachedToken(
        string AccessToken,
        IReadOnlyList<string> GrantedScopes,
        DateTimeOffset ExpiresAt)
    {
        /// <summary>
        /// With the default skew of 60, a token that expires at 12:00:00 counts as expiring from
        /// 11:59:00 onward.
        /// </summary>
        public bool IsExpiring(int skewSeconds)
            => DateTimeOffset.UtcNow >= ExpiresAt.AddSeconds(-skewSeconds);

        public DocuSignAccessToken ToToken(bool fromCache, long acquireMs)
            => new(AccessToken, GrantedScopes, ExpiresAt, fromCache, acquireMs);
    }
}
