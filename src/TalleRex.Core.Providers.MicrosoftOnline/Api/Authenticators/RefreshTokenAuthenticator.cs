/*
 * Base for API clients that authorize with a bearer token obtained from a refresh token. RestToken
 * reuses the held token until its expiry passes. Otherwise it fetches a response synchronously
 * through OAuth2Utils.GetAADTokenFromRefreshToken and rebuilds the token from it.
 * GetRequiredHeaders reads RestToken each time it builds a header set. InvalidateToken clears only
 * this instance's copy, so OAuth2Utils may still return its own cached response for the same key.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators
{
    public abstract class RefreshTokenAuthenticator
    {
        private readonly string _cspApplicationId;
        private readonly string _cspApplicationSecret;
        private readonly string _refreshToken;
        private readonly string _tenantId;
        private AuthorizationToken _token;
        protected string ResourceUrlForAuth;
        protected readonly IHttpClientFactory HttpClientFactory;

        protected RefreshTokenAuthenticator(string resourceUrlForAuth, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory)
        {
            HttpClientFactory = httpClientFactory;
            ResourceUrlForAuth = resourceUrlForAuth;
            _tenantId = tenantId;
            _cspApplicationId = cspApplicationId;
            _cspApplicationSecret = cspApplicationSecret;
            _refreshToken = refreshToken;
        }

        protected AuthorizationToken RestToken
        {
            get
            {
                if (_token != null && _token.ExpirationDateTime > DateTimeOffset.Now)
                {
                    return _token;
                }
                // Task.Run with .Result blocks the calling thread until the async fetch finishes,
                // and a failure surfaces as an AggregateException.
                var token = Task.Run(async () =>
                {
                    return await OAuth2Utils.GetAADTokenFromRefreshToken(_tenantId, ResourceUrlForAuth, _cspApplicationId, _cspApplicationSecret, _refreshToken, HttpClientFactory);
                }).Result;
                // ExpiresIn is expires_on, a Unix time, minus now, so expires_on 1000 seconds
                // ahead gives ExpiresIn 1000. A missing expires_on gives 0 minus now, a large
                // negative value, so the token reads as already expired and the next access
                // fetches again. A non-numeric expires_on makes long.Parse throw.
                _token = new AuthorizationToken
                {
                    Token = token["access_token"]?.ToString(),
                    ExpiresIn = long.Parse(token["expires_on"]?.ToString() ?? "0") - DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                };
                return _token;
            }
        }

        protected void InvalidateToken()
        {
            _token = null;
        }

        protected HeaderParameters GetRequiredHeaders()
        {
            return new HeaderParameters() { { "Authorization", "Bearer " + RestToken.Token } };
        }

    }
}
