using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Adobe.Configuration;

namespace TalleRex.Connectors.Adobe.Services;

/// <summary>
/// One issued OAuth token together with the scope set Adobe actually granted.
/// Produced by <see cref="AdobeTokenService" />.
/// </summary>
/// <param name="AccessToken">The bearer value.</param>
/// <param name="GrantedScopes">
/// Scopes Adobe granted: the token response's <c>scope</c> echo, or else the JWT
/// payload's <c>scope</c> claim. Null when neither is available; callers treat null
/// as unknown rather than empty.
/// </param>
/// <param name="TokenClientId">The token's own <c>client_id</c> claim, for cross-checking the console config.</param>
/// <param name="AuthorizingServer">The token's <c>as</c> claim: the authorization server that issued it.</param>
/// <param name="ExpiresAt">Wall-clock expiry (UTC).</param>
/// <param name="FromCache">True when served from <see cref="AdobeTokenService"/>'s cache rather than freshly issued.</param>
/// <param name="AcquireMs">Time the token request took to complete; 0 when <paramref name="FromCache"/>.</param>
public sealed record AdobeAccessToken(
    string AccessToken,
    string? GrantedScopes,
    string? TokenClientId,
    string? AuthorizingServer,
    DateTimeOffset ExpiresAt,
    bool FromCache,
    long AcquireMs);

/// <summary>
/// Acquires OAuth 2.0 client-credentials access tokens for a SET of Adobe
/// console integrations. Singleton.
///
/// <para>
/// <b>Per client id.</b> Each integration holds its own credentials, so tokens are
/// cached per client id, and concurrent refreshes for one client id are serialised
/// so a burst doesn't fan out into N token calls. The scope set requested is
/// <c>AdobeOptions.Scopes</c>.
/// </para>
/// </summary>
public sealed class AdobeTokenService
{
    private readonly HttpClient _http;
    private readonly AdobeOptions _options;
    /// <summary>
    /// Keyed by client id with ordinal comparison, so ids differing only in case get separate
    /// tokens and separate gates.
    /// </summary>
    private readonly ConcurrentDictionary<string, CachedToken> _cache = new(StringComparer.Ordinal);
    /// <summary>
    /// One semaphore per client id, created on first use and never removed, so the set grows with
    /// the number of distinct ids seen.
    /// </summary>
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _locks = new(StringComparer.Ordinal);

    public AdobeTokenService(HttpClient httpClient, IOptions<AdobeOptions> options)
    {
        _http = httpClient;
        _options = options.Value;
    }

    /// <summary>
    /// Returns a token for the integration, from the cache when it is not about to
    /// expire, otherwise freshly acquired (the round-trip time is kept).
    /// </summary>
    /// <param name="clientId">Adobe console integration client id (its API key).</param>
    /// <param name="clientSecret">Adobe console integration client secret.</param>
    /// <param name="forceRefresh">Skip the cache and always request a new token.</param>
    /// <returns>The token plus Adobe's own <c>scope</c> echo and the JWT's decoded claims.</returns>
    public async Task<AdobeAccessToken> GetAccessTokenAsync(
        string clientId,
        string clientSecret,
        bool forceRefresh = false,
        CancellationToken ct = default)
    {
        // Fast path without the gate: a cached token is reused until it is within
        // TokenRefreshSkewSeconds of expiry.
        if (!forceRefresh
            && _cache.TryGetValue(clientId, out var cached)
            && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
        {
            return cached.ToToken(fromCache: true, acquireMs: 0);
        }

        /* Serialise concurrent refreshes for the same client id so a burst
         * doesn't fan out into N token calls. */
        var gate = _locks.GetOrAdd(clientId, static _ => new SemaphoreSlim(1, 1));
        // Cancellation while waiting throws before the try, so Release is never called for a gate
        // that was not taken.
        await gate.WaitAsync(ct);
        try
        {
            // Checked again under the gate: a caller that waited may find the token already
            // refreshed by the one ahead of it, and returns that instead of issuing another
            // request.
            if (!forceRefresh
                && _cache.TryGetValue(clientId, out cached)
                && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
            {
                return cached.ToToken(fromCache: true, acquireMs: 0);
            }

            var sw = Stopwatch.StartNew();
            var fresh = await RequestTokenAsync(clientId, clientSecret, ct);
            sw.Stop();
            // Stored only after a successful request; a thrown exception leaves any previous entry
            // in place.
            _cache[clientId] = fresh;
            return fresh.ToToken(fromCache: false, acquireMs: sw.ElapsedMilliseconds);
        }
        finally
        {
            gate.Release();
        }
    }

    /// <summary>
    /// Drops the cached token for one client id so the next call to
    /// <see cref="GetAccessTokenAsync"/> re-authenticates. No request is made.
    /// </summary>
    /// <param name="clientId">Adobe console integration client id (its API key).</param>
    public void Invalidate(string clientId) =>
        _cache.TryRemove(clientId, out _);

    /// <summary>
    /// Posts the client-credentials grant and builds a cache entry, throwing AdobeApiException on a
    /// non-success status or a missing access_token.
    /// </summary>
    private async Task<CachedToken> RequestTokenAsync(string clientId, string clientSecret, CancellationToken ct)
    {
        /* Adobe's token endpoint wants application/x-www-form-urlencoded
         * (grant_type=client_credentials&client_id=&client_secret=&scope=...). */
        using var content = new FormUrlEncodedContent(new[]
        {
            new KeyValuePair<string, string>("grant_type", "client_credentials"),
            new KeyValuePair<string, string>("client_id", clientId),
            new KeyValuePair<string, string>("client_secret", clientSecret),
            new KeyValuePair<string, string>("scope", _options.Scopes),
        });

        using var request = new HttpRequestMessage(HttpMethod.Post, _options.TokenEndpoint)
        {
            Content = content,
        };

        using var response = await _http.SendAsync(request, ct);
        var raw = await response.Content.ReadAsStringAsync(ct);
        if (!response.IsSuccessStatusCode)
        {
            // The message includes the raw response body and the requested scopes.
            throw new AdobeApiException(
                $"Adobe token request failed ({(int)response.StatusCode}) at {_options.TokenEndpoint} " +
                $"for scopes '{_options.Scopes}': {raw}");
        }

        using var doc = JsonDocument.Parse(raw);
        var root = doc.RootElement;
        var accessToken = root.TryGetProperty("access_token", out var tokenEl)
            ? tokenEl.GetString() : null;
        if (string.IsNullOrEmpty(accessToken))
        {
            throw new AdobeApiException($"Adobe token response contained no access_token: {raw}");
        }

        // Defaults to one hour when expires_in is absent or not an integer; both numeric and
        // string forms are accepted.
        var expiresIn = 3600;
        if (root.TryGetProperty("expires_in", out var expEl))
        {
            if (expEl.ValueKind == JsonValueKind.Number && expEl.TryGetInt32(out var n)) expiresIn = n;
            else if (expEl.ValueKind == JsonValueKind.String && int.TryParse(expEl.GetString(), out var n2)) expiresIn = n2;
        }

        /* The response's "scope" member is the grant-scope echo and is preferred;
         * the JWT payload's own "scope" claim is the fallback. */
        var grantedScopes = root.TryGetProperty("scope", out var scopeEl)
            && scopeEl.ValueKind == JsonValueKind.String
            ? scopeEl.GetString() : null;
        // Claims are decoded even when the response carries a scope, because client id and server
        // come only from the token.
        var (jwtScopes, clientClaim, serverClaim) = ReadTokenClaims(accessToken);
        return new CachedToken(
            accessToken,
            GrantedScopes: grantedScopes ?? jwtScopes,
            TokenClientId: clientClaim,
            AuthorizingServer: serverClaim,
            ExpiresAt: DateTimeOffset.UtcNow.AddSeconds(expiresIn));
    }

    /// <summary>
    /// Decodes the JWT payload (base64url, no verification) for the
    /// scope/client/server claims. A malformed token simply reports nulls.
    /// </summary>
    private static (string? Scope, string? ClientId, string? AuthorizingServer) ReadTokenClaims(string accessToken)
    {
        try
        {
            var parts = accessToken.Split('.');
            // Fewer than two dot-separated parts means there is no payload segment to read.
            if (parts.Length < 2) return (null, null, null);
            var segment = parts[1].Replace('-', '+').Replace('_', '/');
            // Restores the base64 padding base64url drops: a 22-character segment gets 2 '=' (22 %
            // 4 = 2, (4 - 2) % 4 = 2), while a multiple of 4 gets none.
            segment = segment.PadRight(segment.Length + (4 - segment.Length % 4) % 4, '=');
            var json = Encoding.UTF8.GetString(Convert.FromBase64String(segment));
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;
            return (
                Scope: GetClaim(root, "scope"),
                ClientId: GetClaim(root, "client_id"),
                AuthorizingServer: GetClaim(root, "as"));
        }
        catch
        {
            // Any decode or parse failure yields all nulls instead of failing the token request.
            return (null, null, null);
        }
    }

    /// <summary>
    /// Returns null when the claim is missing or not a JSON string, such as an array scope.
    /// </summary>
    internal static string? GetClaim(JsonElement e, string name) =>
        e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    private sealed record CachedToken(
        string AccessToken,
        string? GrantedScopes,
        string? TokenClientId,
        string? AuthorizingServer,
        DateTimeOffset ExpiresAt)
    {
        /// <summary>
        /// True from skewSeconds before expiry onward: with expiry at 12:00:00 and skew 60, refresh
        /// starts at 11:59:00.
        /// </summary>
        public bool IsExpiring(int skewSeconds) => DateTimeOffset.UtcNow >= ExpiresAt.AddSeconds(-skewSeconds);

        public AdobeAccessToken ToToken(bool fromCache, long acquireMs) =>
            new(AccessToken, GrantedScopes, TokenClientId, AuthorizingServer, ExpiresAt, fromCache, acquireMs);
    }
}
