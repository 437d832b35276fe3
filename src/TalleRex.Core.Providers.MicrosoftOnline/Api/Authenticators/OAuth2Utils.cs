using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Security.Cryptography;
using System.Text;
using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators
{
    /// <summary>
    /// Process-wide token cache shared by every caller; the cache key encodes the grant type,
    /// tenant, client and scope or resource, so two flows never share an entry.
    /// </summary>
    public class OAuth2Utils
    {
        // Bearer token cache: key = cache key string, value = (token JObject, expires_at DateTimeOffset)
        private static readonly ConcurrentDictionary<string, CachedToken> _tokenCache = new();
        // Per-cache-key lock to prevent stampedes on token refresh
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> _tokenLocks = new();
        // Cache buffer: refresh the token if it has less than this much life remaining
        private static readonly TimeSpan CacheBufferTime = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Cache entry pairing the raw token response with the local time it stops being reused.
        /// </summary>
        private class CachedToken
        {
            public JObject Token { get; set; }
            public DateTimeOffset ExpiresAt { get; set; }
        }

        /// <summary>
        /// Digest of a refresh token, used so cache keys tell users apart.
        /// </summary>
        private static string HashRefreshToken(string refreshToken)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(refreshToken ?? string.Empty)));
        }

        /// <summary>
        /// Gets a token from cache or executes the factory to retrieve it.
        /// Uses per-key locking to prevent stampedes.
        /// </summary>
        private static async Task<JObject> GetCachedTokenAsync(string cacheKey, Func<Task<JObject>> tokenFactory)
        {
            // Fast path: check if valid token exists in cache
            if (_tokenCache.TryGetValue(cacheKey, out var cached))
            {
                // A token is reused only while more than five minutes of life remain. For example,
                // one expiring in four minutes is fetched again.
                if (cached.ExpiresAt > DateTimeOffset.Now.Add(CacheBufferTime))
                {
                    return cached.Token;
                }
            }

            // Get or create a lock for this cache key
            var lockObj = _tokenLocks.GetOrAdd(cacheKey, _ => new SemaphoreSlim(1, 1));

            // Wait for the lock (async)
            await lockObj.WaitAsync();
            // The semaphore is released in finally, so a throwing factory still frees the key for
            // the next waiter, and nothing is cached on failure.
            try
            {
                // Double-check: another thread might have refreshed the token while we were waiting
                if (_tokenCache.TryGetValue(cacheKey, out cached))
                {
                    if (cached.ExpiresAt > DateTimeOffset.Now.Add(CacheBufferTime))
                    {
                        return cached.Token;
                    }
                }

                // Fetch new token (we're the only thread doing this for this key)
                var response = await tokenFactory();

                // Extract expires_in (in seconds) from response
                // Note: v2.0 uses "expires_in" (seconds until expiration)
                // V1 Azure AD can also return "expires_on" (Unix timestamp)
                // Handle both cases gracefully
                var expiresInStr = response["expires_in"]?.ToString();
                var expiresOnStr = response["expires_on"]?.ToString();
                
                // Stays zero when neither field parses, which leads to the one-hour default below.
                long expiresInSeconds = 0;

                // Preferred: use expires_in if available (this is what OAuth 2.0 v2.0 returns)
                if (!string.IsNullOrEmpty(expiresInStr) && long.TryParse(expiresInStr, out var ei))
                {
                    expiresInSeconds = ei;
                }
                // Fallback: calculate from expires_on if expires_in not available (V1 Azure AD format)
                else if (!string.IsNullOrEmpty(expiresOnStr) && long.TryParse(expiresOnStr, out var expOn))
                {
                    var expirationTime = DateTimeOffset.FromUnixTimeSeconds(expOn);
                    // expires_on is an absolute Unix time, so it is turned into seconds remaining.
                    // For example, expires_on 1000 seconds past now gives 1000; a time in the past
                    // gives a negative value.
                    expiresInSeconds = (long)(expirationTime - DateTimeOffset.UtcNow).TotalSeconds;
                }

                // If we somehow got no valid expiry, default to 1 hour (typical for these tokens)
                if (expiresInSeconds <= 0)
                {
                    // Covers a missing, unparsable, zero or already-past expiry, so the entry is
                    // never stored as expired on arrival.
                    expiresInSeconds = 3600;
                }

                // Overwrites any stale entry for the key; the lock for the key is held here, so
                // only one writer per key reaches this point at a time.
                _tokenCache[cacheKey] = new CachedToken
                {
                    Token = response,
                    ExpiresAt = DateTimeOffset.Now.AddSeconds(expiresInSeconds)
                };

                return response;
            }
            finally
            {
                lockObj.Release();
            }
        }

        /// <summary>
        /// Clears a specific cached token
        /// </summary>
        public static void InvalidateCache(string cacheKey)
        {
            // Removing an absent key is a no-op. A caller already holding the token keeps using
            // it.
            _tokenCache.TryRemove(cacheKey, out _);
        }

        /// <summary>
        /// Clears all cached tokens whose key starts with the given prefix
        /// </summary>
        public static void InvalidateCacheByPrefix(string prefix)
        {
            // Matching keys are collected first and removed afterwards, so removal never runs
            // while the key enumeration is still in progress.
            var keysToRemove = new List<string>();
            foreach (var key in _tokenCache.Keys)
            {
                // The match ignores case, so a prefix of "APP_V2|" also clears "app_v2|" entries.
                if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    keysToRemove.Add(key);
            }
            foreach (var key in keysToRemove)
                _tokenCache.TryRemove(key, out _);
        }

        /// <summary>
        /// Gets a new delegated AAD token using a refresh_token with caching
        /// </summary>
        public static async Task<JObject> GetAADTokenFromRefreshToken(string tenantId, string resource, string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory)
        {
            // A digest of the refresh token is part of the key, so a different refresh token for
            // the same tenant, client and resource gets its own cached token.
            var cacheKey = $"aad_refresh|{tenantId}|{clientId}|{resource}|{HashRefreshToken(refreshToken)}";
            
            return await GetCachedTokenAsync(cacheKey, async () =>
            {
                const string authBaseUrl = "https://login.microsoftonline.com";
                const string oauth2TokenApiVersion = "oauth2/token";

                var apiUrl = $"{authBaseUrl}/{tenantId}/{oauth2TokenApiVersion}";
                var restApi = new RestApiCalls(httpClientFactory);

                var payload =
                    $"resource={HttpUtility.UrlEncode(resource)}&client_id={HttpUtility.UrlEncode(clientId)}&client_secret={HttpUtility.UrlEncode(clientSecret)}" +
                    $"&grant_type=refresh_token&refresh_token={HttpUtility.UrlEncode(refreshToken)}&scope=openid";

                var response = await restApi.PostAsync<JObject>(apiUrl, payload, "application/x-www-form-urlencoded");
                return response;
            });
        }

        /// <summary>
        /// Gets a new app access token using an aad app id and secret with caching
        /// </summary>
        public static async Task<JObject> GetAccessTokenForApp(string tenantId, string scope, string clientId, string clientSecret, IHttpClientFactory httpClientFactory)
        {
            // Client-credentials token for the v2.0 endpoint; it is keyed by scope, not by
            // resource.
            var cacheKey = $"app_v2|{tenantId}|{clientId}|{scope}";
            
            return await GetCachedTokenAsync(cacheKey, async () =>
            {
                const string authBaseUrl = "https://login.microsoftonline.com";
                const string oauth2TokenApiVersion = "oauth2/v2.0/token";

                var apiUrl = $"{authBaseUrl}/{tenantId}/{oauth2TokenApiVersion}";
                var restServices = new RestApiCalls(httpClientFactory);

                var payload =
                    $"scope={HttpUtility.UrlEncode(scope)}&client_id={HttpUtility.UrlEncode(clientId)}&client_secret={HttpUtility.UrlEncode(clientSecret)}" +
                    $"&grant_type=client_credentials";

                var response = await restServices.PostAsync<JObject>(apiUrl, payload, "application/x-www-form-urlencoded");
                return response;
            });
        }

        /// <summary>
        /// Gets a new app access token for v1 using an aad app id and secret with caching
        /// </summary>
        public static async Task<JObject> GetAccessTokenForAppV1(string tenantId, string resource, string clientId, string clientSecret, IHttpClientFactory httpClientFactory)
        {
            // Uses the v1 endpoint, which takes a resource rather than a scope; the app_v1 prefix
            // keeps these entries apart from v2.0 ones.
            var cacheKey = $"app_v1|{tenantId}|{clientId}|{resource}";
            
            return await GetCachedTokenAsync(cacheKey, async () =>
            {
                const string authBaseUrl = "https://login.microsoftonline.com";
                const string oauth2TokenApiVersion = "oauth2/token";

                var apiUrl = $"{authBaseUrl}/{tenantId}/{oauth2TokenApiVersion}";
                var restServices = new RestApiCalls(httpClientFactory);

                var payload =
                    $"resource={HttpUtility.UrlEncode(resource)}&client_id={HttpUtility.UrlEncode(clientId)}&client_secret={HttpUtility.UrlEncode(clientSecret)}" +
                    $"&grant_type=client_credentials&scope=openid";

                var response = await restServices.PostAsync<JObject>(apiUrl, payload, "application/x-www-form-urlencoded");
                return response;
            });
        }

        /// <summary> 
        /// Gets a new access token by using refresh token (v2.0) with caching
        /// </summary>
        public static async Task<JObject> GetAccessTokenByRefreshToken(string scope, string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory)
        {
            // "organizations" stands in for a tenant, so the cache key for these calls is
            // refresh_v2|organizations|...
            return await GetAccessTokenByRefreshToken("organizations", scope, clientId, clientSecret, refreshToken, httpClientFactory);
        }

        /// <summary> 
        /// Gets a new access token by using refresh token (v2) with caching
        /// </summary>
        public static async Task<JObject> GetAccessTokenByRefreshToken(string tenantId, string scope, string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory)
        {
            var cacheKey = $"refresh_v2|{tenantId}|{clientId}|{scope}|{HashRefreshToken(refreshToken)}";
            
            return await GetCachedTokenAsync(cacheKey, async () =>
            {
                const string authBaseUrl = "https://login.microsoftonline.com";
                const string oauth2TokenApiVersion = "oauth2/v2.0/token";

                var apiUrl = $"{authBaseUrl}/{tenantId}/{oauth2TokenApiVersion}";
                var restApi = new RestApiCalls(httpClientFactory);

                var payload =
                    $"scope={HttpUtility.UrlEncode(scope)}&client_id={HttpUtility.UrlEncode(clientId)}&client_secret={HttpUtility.UrlEncode(clientSecret)}" +
                    $"&client_info=1&grant_type=refresh_token&refresh_token={HttpUtility.UrlEncode(refreshToken)}";

                var response = await restApi.PostAsync<JObject>(apiUrl, payload, "application/x-www-form-urlencoded");
                return response;
            });
        }
        /// <summary>
        /// Gets a new access token by using refresh token (v1.0) with caching
        /// </summary>
        public static async Task<JObject> GetAccessTokenByRefreshTokenV1(string tenantId, string scope, string resource, string clientId, string refreshToken, IHttpClientFactory httpClientFactory, string clientSecret = "")
        {
            // Scope and resource are both sent and both form the key, so the same resource under a
            // different scope is cached separately.
            var cacheKey = $"refresh_v1|{tenantId}|{clientId}|{scope}|{resource}|{HashRefreshToken(refreshToken)}";
            
            return await GetCachedTokenAsync(cacheKey, async () =>
            {
                const string authBaseUrl = "https://login.microsoftonline.com";
                const string oauth2TokenApiVersion = "oauth2/token";

                var apiUrl = $"{authBaseUrl}/{tenantId}/{oauth2TokenApiVersion}";
                var restApi = new RestApiCalls(httpClientFactory);

                var payload =
                    $"scope={HttpUtility.UrlEncode(scope)}&resource={HttpUtility.UrlEncode(resource)}&client_id={HttpUtility.UrlEncode(clientId)}&client_secret={HttpUtility.UrlEncode(clientSecret)}" +
                    $"&grant_type=refresh_token&refresh_token={HttpUtility.UrlEncode(refreshToken)}";

                var response = await restApi.PostAsync<JObject>(apiUrl, payload, "application/x-www-form-urlencoded");
                return response;
            });
        }

        /// <summary>
        /// Gets a new access token via authorization code (v1.0)
        /// </summary>
        public static async Task<JObject> GetAccessTokenByAuthCodeV1 (string redirectUrl, string code, string clientId, IHttpClientFactory httpClientFactory, string clientSecret = "")
        {
            // Authorization-code exchanges are not cached, because each code is a one-off value.
            const string authUrl = "https://login.microsoftonline.com/common/oauth2/token";
            var restApi = new RestApiCalls(httpClientFactory);

            var payload =
                $"redirect_uri={HttpUtility.UrlEncode(redirectUrl)}&code={HttpUtility.UrlEncode(code)}&client_secret={HttpUtility.UrlEncode(clientSecret)}&client_id={HttpUtility.UrlEncode(clientId)}" +
                $"&grant_type=authorization_code";

            var response = await restApi.PostAsync<JObject>(authUrl, payload, "application/x-www-form-urlencoded");
            return response;
        }

        /// <summary>
        /// Gets a new access token via authorization code (v2.0)
        /// </summary>
        public static async Task<JObject> GetAccessTokenByAuthCodeV2(string tenantId, string redirectUrl, string code, string clientId, string clientSecret, string scope, IHttpClientFactory httpClientFactory)
        {
            const string authBaseUrl = "https://login.microsoftonline.com";
            const string oauth2TokenApiVersion = "oauth2/v2.0/token";

            var apiUrl = $"{authBaseUrl}/{tenantId}/{oauth2TokenApiVersion}";
            var restApi = new RestApiCalls(httpClientFactory);

            var payload =
                $"redirect_uri={HttpUtility.UrlEncode(redirectUrl)}&code={HttpUtility.UrlEncode(code)}&client_id={HttpUtility.UrlEncode(clientId)}&client_secret={HttpUtility.UrlEncode(clientSecret)}&scope={HttpUtility.UrlEncode(scope)}" +
                $"&grant_type=authorization_code";

            var response = await restApi.PostAsync<JObject>(apiUrl, payload, "application/x-www-form-urlencoded");
            return response;
        }
    }
}
