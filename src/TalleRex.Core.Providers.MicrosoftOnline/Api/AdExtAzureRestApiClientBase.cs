/*
 * Shared base for clients of the main.iam.ad.ext.azure.com API. It stores a tenant's app
 * credentials and refresh token, trades them for an access token through OAuth2Utils, and caches
 * that token until its expiration time. The constructor builds a RestApiCalls instance with that
 * token. Subclasses build URLs from AdExtAzureUrl, attach GenerateHeadersForRequest to each call
 * and block on the returned task.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientBase
    {
        /// <summary>
        /// Passed as the resource identifier when a token is requested from the refresh token.
        /// </summary>
        public const string ResourceUrl = "74658136-14ec-4630-ad9b-26e160ff0fc6";

        protected const string AdExtAzureUrl = "https://main.iam.ad.ext.azure.com";
        private readonly string _cspApplicationId;
        private readonly string _cspApplicationSecret;
        private readonly string _refreshToken;
        private readonly string _tenantId;
        private AuthorizationToken _token;
        protected RestApiCalls RestApiClient;

        private readonly System.Net.Http.IHttpClientFactory _httpClientFactory;

        public AdExtAzureRestApiClientBase(
            string tenantId,
            string cspApplicationId,
            string cspApplicationSecret,
            string partnerAdminRefreshToken,
            System.Net.Http.IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
            _tenantId = tenantId;
            _cspApplicationId = cspApplicationId;
            _cspApplicationSecret = cspApplicationSecret;
            _refreshToken = partnerAdminRefreshToken;
            // Reading RestToken here runs its getter, so with no cached token the constructor
            // itself makes a blocking token request. The fields above must be assigned first
            // because the getter reads them.
            RestApiClient = new RestApiCalls(RestToken.Token, _httpClientFactory, false);
        }

        public AdExtAzureRestApiClientBase(
              string tenantId,
            string cspApplicationId,
            string cspApplicationSecret,
            string partnerAdminRefreshToken,
            AuthorizationToken restToken,
            System.Net.Http.IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
            _tenantId = tenantId;
            _cspApplicationId = cspApplicationId;
            _cspApplicationSecret = cspApplicationSecret;
            _refreshToken = partnerAdminRefreshToken;
            // Setting _token before RestApiClient is built lets an unexpired supplied token be
            // reused without a network call. An expired or null one is replaced by a fresh
            // request.
            _token = restToken;
            RestApiClient = new RestApiCalls(RestToken.Token, _httpClientFactory, false);
        }

        protected AuthorizationToken RestToken
        {
            get
            {
                // The cached token is returned only while its ExpirationDateTime is in the future;
                // otherwise the getter falls through and overwrites _token.
                if (_token != null && _token.ExpirationDateTime > DateTimeOffset.Now)
                {
                    return _token;
                }

                // Blocks the caller until the token request finishes, and a failure surfaces
                // wrapped in an AggregateException. A missing access_token throws
                // NullReferenceException, and a non-numeric expires_in makes int.Parse throw.
                JObject restToken = Task.Run(async () => await OAuth2Utils.GetAADTokenFromRefreshToken(_tenantId,
                    ResourceUrl, _cspApplicationId, _cspApplicationSecret, _refreshToken, _httpClientFactory)).Result;
                _token = new AuthorizationToken()
                {
                    Token = restToken["access_token"].ToString(),
                    ExpiresIn = int.Parse(restToken["expires_in"].ToString())
                };

                return _token;
            }
        }

        protected Dictionary<string, string> GenerateHeadersForRequest()
        {
            // New GUIDs are made on every call, so each request needs its own dictionary to carry
            // distinct ids.
            return new Dictionary<string, string>()
                { { "X-Requested-With", "XMLHttpRequest" },
                            { "x-ms-client-request-id", Guid.NewGuid().ToString() },
                            { "x-ms-correlation-id", Guid.NewGuid().ToString() }};
        }

        public AuthorizationToken GetRestToken()
        {
            return RestToken;
        }
    }
}
