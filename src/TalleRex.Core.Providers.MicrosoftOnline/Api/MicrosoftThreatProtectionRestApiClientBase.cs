/*
 * Gets an app-only OAuth2 access token for the security API from the tenant id, application id and
 * secret, keeps it until its expiry, and builds a RestApiCalls client from it for derived classes.
 * The constructor reads RestToken, so a token request is made while the object is being built. The
 * client receives the token string at that moment, and the constructor is the only place here that
 * assigns RestApiClient.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class MicrosoftThreatProtectionRestApiClientBase
    {
        private const string ResourceUrl = "https://api.security.microsoft.com/.default";
        protected const string MicrosoftThreatProtectionApiUrl = "https://api.security.microsoft.com";

        private readonly string _applicationId;
        private readonly string _applicationSecret;
        private readonly string _tenantId;
        private AuthorizationToken _token;
        protected RestApiCalls RestApiClient;
        private readonly IHttpClientFactory _httpClientFactory;

        public MicrosoftThreatProtectionRestApiClientBase(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
            _tenantId = tenantId;
            _applicationId = tenantApplicationId;
            _applicationSecret = tenantApplicationSecret;
            // Reading RestToken here blocks on the network token request, so a failed token
            // request surfaces as an exception from the constructor.
            RestApiClient = new RestApiCalls(RestToken.Token, _httpClientFactory, true);
        }

        protected AuthorizationToken RestToken
        {
            get
            {
                // On the first read _token is null, so a token is always requested; after that the
                // cached one is reused while its ExpirationDateTime is still later than the local
                // current time.
                if (_token != null && _token.ExpirationDateTime > DateTimeOffset.Now) return _token;

                // Task.Run plus .Result waits synchronously for the async token call, so any
                // failure arrives wrapped in an AggregateException.
                var authorizationToken = Task.Run(async () => await OAuth2Utils.GetAccessTokenForApp(_tenantId, ResourceUrl, _applicationId, _applicationSecret, _httpClientFactory)).Result;

                // int.Parse throws if the response lacks a numeric expires_in value, and in that
                // case _token keeps its previous value.
                _token = new AuthorizationToken()
                {
                    Token = authorizationToken["access_token"].ToString(),
                    ExpiresIn = int.Parse(authorizationToken["expires_in"].ToString())
                };

                return _token;
            }
        }
    }
}
