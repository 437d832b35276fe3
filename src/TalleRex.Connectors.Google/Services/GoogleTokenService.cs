using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Google.Configuration;

namespace TalleRex.Connectors.Google.Services;

/// <summary>
/// Mints OAuth 2.0 access tokens for a service account that is acting on behalf of a Google
/// Workspace user through domain-wide delegation.
///
/// The service account's RSA private key signs a short-lived JWT, which Google exchanges for a
/// bearer token. The account impersonated through the <c>sub</c> claim must be an administrator in
/// the customer's tenant, and the requested scopes must be authorised for the service account's
/// client ID in the customer's Admin console.
///
/// Tokens are cached per service account, subject and scope set, and shared by every caller of
/// this service; a per-key gate keeps concurrent requests from minting the same token at once.
/// </summary>
public sealed class GoogleTokenService
{
    private readonly HttpClient _http;
    private readonly GoogleOptions _options;
    private readonly ILogger<GoogleTokenService> _logger;
    /// <summary>
    /// Entries are never evicted; an expired token stays until its key is refreshed or Invalidate
    /// removes it.
    /// </summary>
    private readonly ConcurrentDictionary<string, CachedToken> _cache = new(StringComparer.Ordinal);
    /// <summary>
    /// One gate per cache key, created on first use and kept for the life of the service.
    /// </summary>
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _locks = new(StringComparer.Ordinal);

    public GoogleTokenService(HttpClient httpClient, IOptions<GoogleOptions> options, ILogger<GoogleTokenService> logger)
    {
        _http = httpClient;
        _options = options.Value;
        _logger = logger;
    }

    /// <summary>
    /// Scopes are sorted so that ["b","a"] and ["a","b"] share one key; the '|' separators let
    /// Invalidate match on the service-account prefix.
    /// </summary>
    private static string CacheKey(string serviceAccountEmail, string subject, IReadOnlyList<string> scopes) =>
        $"{serviceAccountEmail}|{subject}|{string.Join(' ', scopes.OrderBy(s => s, StringComparer.Ordinal))}";

    public async Task<GoogleAccessToken> GetAccessTokenAsync(
        string serviceAccountEmail,
        string privateKeyPem,
        string subject,
        IReadOnlyList<string> scopes,
        bool forceRefresh = false,
        string? clientId = null,
        CancellationToken ct = default)
    {
        var key = CacheKey(serviceAccountEmail, subject, scopes);

        // Fast path without the gate; forceRefresh skips both cache checks and always mints a new
        // token.
        if (!forceRefresh && _cache.TryGetValue(key, out var cached) && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
            return cached.ToToken(fromCache: true, 0);

        // Only callers with the same key wait on each other; different tenants or scope sets mint
        // in parallel.
        var gate = _locks.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
        // Waiting can be cancelled; the gate is entered only after WaitAsync returns, so Release
        // in finally never runs for a wait that was not granted.
        await gate.WaitAsync(ct);
        try
        {
            // Re-check once we own the gate — another request for the same org/scope set may have
            // finished while this one was parked.
            if (!forceRefresh && _cache.TryGetValue(key, out cached) && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
                return cached.ToToken(fromCache: true, 0);

            var sw = Stopwatch.StartNew();
            var fresh = await RequestTokenAsync(serviceAccountEmail, privateKeyPem, subject, scopes, clientId, ct);
            sw.Stop();

            // A failed request throws before this line, so the previous cache entry is left as it
            // was.
            _cache[key] = fresh;
            return fresh.ToToken(fromCache: false, acquireMs: sw.ElapsedMilliseconds);
        }
        finally
        {
            gate.Release();
        }
    }

    /// <summary>
    /// Drops every cached token for this service account, across all subjects and scope sets.
    /// </summary>
    public void Invalidate(string serviceAccountEmail)
    {
        var prefix = serviceAccountEmail + "|";
        // Keys are copied before removal, and TryRemove tolerates a key already gone through a
        // concurrent refresh.
        foreach (var stale in _cache.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)))
            _cache.TryRemove(stale, out _);
    }

    private async Task<CachedToken> RequestTokenAsync(
        string serviceAccountEmail,
        string privateKeyPem,
        string subject,
        IReadOnlyList<string> scopes,
        string? clientId,
        CancellationToken ct)
    {
        // Scopes are sent in caller order; only the cache key is sorted.
        var scopeString = string.Join(' ', scopes);
        var assertion = BuildSignedAssertion(serviceAccountEmail, privateKeyPem, subject, scopeString);

        using var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            // JWT bearer grant (RFC 7523), used for a service-account assertion.
            ["grant_type"] = "urn:ietf:params:oauth:grant-type:jwt-bearer",
            ["assertion"] = assertion,
        });

        using var response = await _http.PostAsync(_options.TokenEndpoint, content, ct);
        // The body is read before the status check so that error text can go into the log and the
        // exception.
        var body = await response.Content.ReadAsStringAsync(ct);

        if (!response.IsSuccessStatusCode)
        {
            // Google's error body for a failed grant looks like:
            //   { "error": "unauthorized_client", "error_description": "Client is unauthorized
            //     to retrieve access tokens using this method, or client not authorized for
            //     any of the scopes requested." }
            var hint = Hint(body, clientId, scopes);
            _logger.LogError(
                "Google token request FAILED ({Status}) at {TokenEndpoint} for service account {ServiceAccount} impersonating {Subject}. Response: {Response}. {Hint}",
                (int)response.StatusCode, _options.TokenEndpoint, serviceAccountEmail, subject, Truncate(body), hint);
            throw new GoogleApiException(
                $"Google token request failed ({(int)response.StatusCode}) at {_options.TokenEndpoint} " +
                $"for service account '{serviceAccountEmail}' impersonating '{subject}': {Truncate(body)}. {hint}");
        }

        using var doc = JsonDocument.Parse(body);
        var root = doc.RootElement;

        var accessToken = root.TryGetProperty("access_token", out var tok) ? tok.GetString() : null;
        if (string.IsNullOrEmpty(accessToken))
            throw new GoogleApiException("Google token response contained no access_token: " + Truncate(body));

        // When expires_in is missing or not an integer, a lifetime of one hour is assumed.
        var expiresIn = root.TryGetProperty("expires_in", out var exp) && exp.TryGetInt32(out var seconds)
            ? seconds
            : 3600;

        // Prefer the scopes Google reports as granted; fall back to the ones requested.
        IReadOnlyList<string> granted = root.TryGetProperty("scope", out var sc) && sc.ValueKind == JsonValueKind.String
            ? (sc.GetString() ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries)
            : scopes.ToArray();

        // Expiry is measured from when the response is parsed, so it falls slightly after Google's
        // own expiry; the refresh skew covers the gap.
        return new CachedToken(accessToken!, granted, DateTimeOffset.UtcNow.AddSeconds(expiresIn));
    }

    private string BuildSignedAssertion(string serviceAccountEmail, string privateKeyPem, string subject, string scope)
    {
        var now = DateTimeOffset.UtcNow;

        var header = new JsonObject
        {
            ["alg"] = "RS256",
            ["typ"] = "JWT",
        };

        var claims = new JsonObject
        {
            // Who is asking: the service account itself.
            ["iss"] = serviceAccountEmail,
            // The Workspace account the token acts for under domain-wide delegation.
            ["sub"] = subject,
            // RFC 6749 §3.3 — space-delimited, case-sensitive scope tokens.
            ["scope"] = scope,
            // Must be the token endpoint the assertion is posted to.
            ["aud"] = _options.TokenEndpoint,
            ["iat"] = now.ToUnixTimeSeconds(),
            // The configured lifetime, kept between one minute and one hour after iat.
            ["exp"] = now.AddSeconds(Math.Clamp(_options.JwtLifetimeSeconds, 60, 3600)).ToUnixTimeSeconds(),
        };

        // Header and claims are base64url-encoded and joined with '.'; the signature covers
        // exactly this text.
        var unsigned = Base64Url(JsonSerializer.SerializeToUtf8Bytes(header)) + "."
                     + Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims));

        // Each assertion imports the key again and disposes it straight after signing.
        using var rsa = ImportPrivateKey(privateKeyPem, serviceAccountEmail);
        var signature = rsa.SignData(
            Encoding.UTF8.GetBytes(unsigned),
            HashAlgorithmName.SHA256,
            RSASignaturePadding.Pkcs1); // PKCS#1 v1.5 — what Google requires for RS256 assertions

        return unsigned + "." + Base64Url(signature);
    }

    private static RSA ImportPrivateKey(string privateKeyPem, string serviceAccountEmail)
    {
        // Normalise what comes out of secret storage:
        //   – escaped "\n" sequences become real line breaks,
        //   – Windows CRLF becomes LF.
        var pem = (privateKeyPem ?? string.Empty)
            .Replace("\\r\\n", "\n", StringComparison.Ordinal)
            .Replace("\\n", "\n", StringComparison.Ordinal)
            .Replace("\r\n", "\n", StringComparison.Ordinal)
            .Trim();

        // A null, blank or whitespace-only key is rejected here with its own message, before any
        // parse.
        if (pem.Length == 0)
        {
            throw new GoogleApiException(
                "No private key is stored for service account '" + serviceAccountEmail + "'. Re-enter the credentials on the organization's Connectors page.");
        }

        var rsa = RSA.Create();
        try
        {
            // ImportFromPem takes the first recognised key block in the text.
            rsa.ImportFromPem(pem);
            return rsa;
        }
        catch (Exception ex)
        {
            // The half-built RSA instance is disposed because ownership passes to the caller only
            // on success.
            rsa.Dispose();
            throw new GoogleApiException(
                $"The stored private key for service account '{serviceAccountEmail}' could not be read " +
                $"({ex.Message}). Paste the 'private_key' value from the service account's JSON key file " +
                "whole, including the BEGIN and END lines.");
        }
    }

    /// <summary>
    /// Turns Google's terse OAuth error into a hint telling the operator what to check, or an
    /// empty string when the error is not one of the known ones.
    /// </summary>
    private static string Hint(string body, string? clientId, IReadOnlyList<string> scopes)
    {
        // Matching is by substring in the raw body, checked in this order, so a body holding more
        // than one code gets the first hint.
        if (body.Contains("unauthorized_client", StringComparison.OrdinalIgnoreCase))
            return "'unauthorized_client' means the service account has not been authorised for these scopes in the customer's Admin console. Go to "
                + "Security, Access and data control, API controls, Domain-wide delegation, " + DelegationTarget(clientId) + ", and set the scope list to: "
                + GoogleScopeSets.ForAdminConsole(scopes);

        if (body.Contains("invalid_grant", StringComparison.OrdinalIgnoreCase))
            return "'invalid_grant' usually means the impersonated administrator address does not exist in this tenant, is suspended, or is not a super administrator. It can also mean this server's clock has drifted, since the signed assertion is time-bound.";

        if (body.Contains("invalid_scope", StringComparison.OrdinalIgnoreCase))
            return "'invalid_scope' means one of the requested scopes is not enabled for the service account's Google Cloud project — enable the Admin SDK, Enterprise License Manager and Cloud Identity APIs on that project.";

        return string.Empty;
    }

    /// <summary>
    /// The delegation entry to add in the Admin console, naming the client ID when one is known
    /// and otherwise telling the operator where to find it.
    /// </summary>
    private static string DelegationTarget(string? clientId)
    {
        var id = (clientId ?? string.Empty).Trim();

        return id.Length > 0
            ? "add client ID '" + id + "'"
            : "add the service account's numeric client ID (its 'client_id' in the JSON key file, shown as 'Unique ID' on the service account in Google Cloud Console — it is not stored on this connection, so save it there as well to have it quoted here next time)";
    }

    /// <summary>
    /// Base64url per RFC 4648 §5, with padding dropped as JWT requires.
    /// </summary>
    private static string Base64Url(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// Caps logged and thrown response bodies at 500 characters.
    /// </summary>
    private static string Truncate(string value) => value.Length <= 500 ? value : value[..500];

    private sealed record CachedToken(string AccessToken, IReadOnlyList<string> GrantedScopes, DateTimeOffset ExpiresAt)
    {
        /// <summary>
        /// With a skew of 90, a token expiring at 12:00:00 counts as expiring from 11:58:30.
        /// </summary>
        public bool IsExpiring(int skewSeconds) => DateTimeOffset.UtcNow >= ExpiresAt.AddSeconds(-skewSeconds);

        public GoogleAccessToken ToToken(bool fromCache, long acquireMs) =>
            new GoogleAccessToken(AccessToken, GrantedScopes, ExpiresAt, fromCache, acquireMs);
    }
}
