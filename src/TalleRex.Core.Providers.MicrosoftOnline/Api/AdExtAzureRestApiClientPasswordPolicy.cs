/*
 * Reads the authentication-methods password policy and leaves the response shape to the caller.
 */
using System.Net.Http;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientPasswordPolicy : AdExtAzureRestApiClientBase
    {
        public AdExtAzureRestApiClientPasswordPolicy(string tenantId, string cspApplicationId, string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) : base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
        {
        }

        /// <summary>
        /// The caller picks T, which must be a reference type. RestApiClient.GetAsync deserializes
        /// the body into it, using freshly generated headers.
        /// </summary>
        public T GetPasswordPolicy<T>() where T : class
        {
            var urlRequest = AdExtAzureUrl + "/api/AuthenticationMethods/PasswordPolicy";
            return  RestApiClient.GetAsync<T>(urlRequest, GenerateHeadersForRequest()).Result;
        }
    }
}
