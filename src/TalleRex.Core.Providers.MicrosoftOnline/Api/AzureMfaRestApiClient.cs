using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Starts a push or call sign-in check for one user through the strong authentication connector
    /// endpoint.
    /// </summary>
    public class AzureMfaRestApiClient
    {
        private const string Resource = "https://adnotifications.windowsazure.com/StrongAuthenticationService.svc/Connector";

        // Constants
        protected const string AddNotificationsUrl = "https://adnotifications.windowsazure.com/StrongAuthenticationService.svc/Connector//BeginTwoWayAuthentication";

        // Member Variables
        private readonly string _azureMfaClientAppId;
        private readonly string _azureMfaServicePrincipalPassword;
        private readonly string _tenantId;

        private AuthorizationToken     _token;

        // For REST API Calling
        protected RestApiCalls             RestApiClient;
        private readonly IHttpClientFactory _httClientFactory;

        /// <summary>
        /// Reading RestToken here signs in synchronously, so constructing this object makes a
        /// network call and can throw.
        /// </summary>
        public AzureMfaRestApiClient(string              tenantId,
                                     string              azureMfaClientAppId,
                                     string              azureMfaServicePrincipalPassword,
                                     IHttpClientFactory  httpClientFactory)
        {
            _httClientFactory = httpClientFactory;
            _tenantId = tenantId;
            _azureMfaClientAppId = azureMfaClientAppId;
            _azureMfaServicePrincipalPassword = azureMfaServicePrincipalPassword;

            // Setup REST API calls
            RestApiClient = new RestApiCalls(RestToken.Token, httpClientFactory);
        }

        /// <summary>
        /// Caches the token until its expiry time and signs in again only after that time has
        /// passed.
        /// </summary>
        protected AuthorizationToken RestToken
        {
            get
            {
                // Still valid?
                if (_token != null && _token.ExpirationDateTime > DateTimeOffset.Now)
                    return _token;

                // Login
                _token = LoginToResourceByApp();

                return _token;
            }
        }

        /// <summary>
        /// Blocks on the async token call via Task.Run so callers without an async context do not
        /// deadlock on a captured context.
        /// </summary>
        private AuthorizationToken LoginToResourceByApp()
        {
            var jsonToken = Task.Run(async () =>
                                           {
                                               return await OAuth2Utils.GetAccessTokenForAppV1(_tenantId,
                                                                                               Resource,
                                                                                               _azureMfaClientAppId,
                                                                                               _azureMfaServicePrincipalPassword,
                                                                                               _httClientFactory);
                                           }).Result;

            return new AuthorizationToken
            {
                Token = jsonToken["access_token"]?.ToString(),
                ExpiresIn = Int32.Parse(jsonToken["expires_in"]?.ToString() ?? "0", NumberFormatInfo.InvariantInfo)
            };
        }

        public async Task<string> BeginTwoWayAuthentication(string userPrincipalName)
        {
            // The user name is inserted into the XML as is, so a value containing markup
            // characters changes the request body.
            var twoWayAuthenticationMessage = $@"
                <BeginTwoWayAuthenticationRequest>
                <Version>1.0</Version>
                <UserPrincipalName>{userPrincipalName}</UserPrincipalName>
                <Lcid>en-us</Lcid><AuthenticationMethodProperties xmlns:a=""http://schemas.microsoft.com/2003/10/Serialization/Arrays""><a:KeyValueOfstringstring><a:Key>OverrideVoiceOtp</a:Key><a:Value>false</a:Value></a:KeyValueOfstringstring></AuthenticationMethodProperties><ContextId>69ff05bf-eb61-47f7-a70e-e7d77b6d47d0</ContextId>
                <SyncCall>true</SyncCall><RequireUserMatch>true</RequireUserMatch><CallerName>radius</CallerName><CallerIP>UNKNOWN:</CallerIP></BeginTwoWayAuthenticationRequest>
                ";
            // The rest client keeps the token taken in the constructor, so later calls do not
            // reuse the refresh in RestToken.
            return await RestApiClient.PostAsync<string>(AddNotificationsUrl, twoWayAuthenticationMessage.ToString(), "application/xml");
        }
    }
}
