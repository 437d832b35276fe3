/*
 * Gets and caches Zoom OAuth access tokens from the account_credentials grant, keyed by account id
 * plus client id. GetAccessTokenAsync returns a cached token unless a refresh is forced or the
 * token is within the refresh skew of expiry. Otherwise it lets one fetch per key run at a time
 * with a semaphore, checks the cache again and calls RequestTokenAsync. RequestTokenAsync posts
 * Basic credentials to the token endpoint, parses the token, its lifetime, scope and api_url, and
 * throws ZoomApiException on failure. Invalidate drops an entry so the next call fetches a new
 * token.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Zoom.Configuration;

namespace TalleRex.Connectors.Zoom.Services;

public sealed class ZoomTokenService
{
    /// <summary>
    /// The cache entry keeps the absolute expiry. It becomes a public ZoomAccessToken together with
    /// the per-call cache flag and timing.
    /// </summary>
    private sealed record CachedToken(
        string AccessToken,
        string? GrantedScopes,
        string? ApiUrl,
        DateTimeOffset ExpiresAt)
    {
        /// <summary>
        /// This is true once the current time is within skewSeconds of ExpiresAt. For example, an
        /// expiry of 12:00:00 with a skew of 60 counts as expiring from 11:59:00, so the token is
        /// renewed before it can lapse.
        /// </summary>
        public bool IsExpiring(int skewSeconds)
            => DateTimeOffset.UtcNow >= ExpiresAt.AddSeconds(-skewSeconds);

        public ZoomAccessToken ToToken(bool fromCache, long acquireMs)
            => new(AccessToken, GrantedScopes, ApiUrl, ExpiresAt, fromCache, acquireMs);
    }

    private HttpClient httpClient;
    private readonly ZoomOptions _options;
    private readonly ConcurrentDictionary<string, CachedToken> _cache;
    /// <summary>
    /// There is one semaphore per cache key, created on the first miss and kept afterwards. Fetches
    /// for different keys still run in parallel.
    /// </summary>
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _locks;

    public ZoomTokenService(HttpClient httpClient, IOptions<ZoomOptions> options)
    {
        this.httpClient = httpClient;
        _options = options.Value;
        _cache = new ConcurrentDictionary<string, CachedToken>(StringComparer.Ordinal);
        _locks = new ConcurrentDictionary<string, SemaphoreSlim>(StringComparer.Ordinal);
    }

    private static string CacheKey(string accountId, string clientId)
        => accountId + "|" + clientId;

    /// <summary>
    /// account_credentials Access Token holen (gecacht pro Account + Client-ID).
    /// </summary>
    public async Task<ZoomAccessToken> GetAccessTokenAsync(
        string accountId,
        string clientId,
        string clientSecret,
        bool forceRefresh = false,
        CancellationToken ct = default)
    {
        var key = CacheKey(accountId, clientId);
        // This fast path takes no lock. forceRefresh skips both this check and the recheck, so a
        // forced call always requests a new token.
        if (!forceRefresh
            && _cache.TryGetValue(key, out var cached)
            && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
        {
            return cached.ToToken(fromCache: true, acquireMs: 0);
        }

        var gate = _locks.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
        // The wait honours ct. A cancelled wait throws before the try block, so Release never runs
        // for a semaphore that was not entered.
        await gate.WaitAsync(ct);
        try
        {
            // Nochmal prüfen (jemand hat evtl. parallel geholt).
            if (!forceRefresh
                && _cache.TryGetValue(key, out cached)
                && !cached.IsExpiring(_options.TokenRefreshSkewSeconds))
            {
                return cached.ToToken(fromCache: true, acquireMs: 0);
            }

            // Only the HTTP round trip is timed, not the time spent waiting on the lock.
            var sw = Stopwatch.StartNew();
            var fresh = await RequestTokenAsync(accountId, clientId, clientSecret, ct);
            sw.Stop();
            // The entry is stored only after a successful request. An exception leaves any earlier
            // entry in place.
            _cache[key] = fresh;
            return fresh.ToToken(fromCache: false, acquireMs: sw.ElapsedMilliseconds);
        }
        finally
        {
            gate.Release();
        }
    }

    /// <summary>
    /// Only the token is removed; the key's semaphore stays in _locks.
    /// </summary>
    public void Invalidate(string accountId, string clientId)
        => _cache.TryRemove(CacheKey(accountId, clientId), out _);

    private async Task<CachedToken> RequestTokenAsync(
        string accountId,
        string clientId,
        string clientSecret,
        CancellationToken ct)
    {
        // The grant type and the escaped account id go in the query string, and the form body
        // stays empty.
        var url = $"{_options.TokenEndpoint}?grant_type=account_credentials&account_id={Uri.EscapeDataString(accountId)}";
        using var request = new HttpRequestMessage(HttpMethod.Post, url);
        // Basic credentials are Base64 of UTF-8 "clientId:clientSecret".
        request.Headers.Authorization = new AuthenticationHeaderValue(
            "Basic",
            Convert.ToBase64String(Encoding.UTF8.GetBytes($"{clientId}:{clientSecret}")));
        // Leerer Body + Content-Type:
        request.Content = new StringContent(string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded");

        using var response = await httpClient.SendAsync(request, ct);
        // The body is read before the status check so failure messages can quote it.
        var body = await response.Content.ReadAsStringAsync(ct);
        if (!response.IsSuccessStatusCode)
        {
            throw new ZoomApiException(
                $"Zoom token request failed ({(int)response.StatusCode}) at {_options.TokenEndpoint} " +
                $"for account '{accountId}': {Truncate(body)}");
        }

        // A success body that is not JSON makes Parse throw JsonException rather than
        // ZoomApiException.
        using var doc = JsonDocument.Parse(body);
        var root = doc.RootElement;
        var accessToken = root.TryGetProperty("access_token", out var tok) ? tok.GetString() : null;
        if (string.IsNullOrEmpty(accessToken))
        {
            throw new ZoomApiException($"Zoom token response contained no access_token: {Truncate(body)}");
        }

        // The lifetime falls back to 3600 seconds when expires_in is missing or is neither an
        // Int32 number nor a numeric string. For example, "1800" as a string gives 1800.
        var expiresIn = 3600;
        if (root.TryGetProperty("expires_in", out var exp))
        {
            if (exp.ValueKind == JsonValueKind.Number && exp.TryGetInt32(out var n))
                expiresIn = n;
            else if (exp.ValueKind == JsonValueKind.String && int.TryParse(exp.GetString(), out var s))
                expiresIn = s;
        }

        // scope and api_url are null when they are absent or are not strings.
        return new CachedToken(
            AccessToken: accessToken,
            GrantedScopes: JsonString(root, "scope"),
            ApiUrl: JsonString(root, "api_url"),
            ExpiresAt: DateTimeOffset.UtcNow.AddSeconds(expiresIn));
    }

    /// <summary>
    /// Messages get at most the first 500 characters of the body; shorter bodies pass through
    /// unchanged.
    /// </summary>
    private static string? Truncate(string value)
        => value.Length <= 500 ? value : value[..500];

    /// <summary>
    /// This returns the property only when it is a JSON string; a missing property or any other
    /// value kind yields null.
    /// </summary>
    internal static string? JsonString(JsonElement e, string name)
        => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
}
