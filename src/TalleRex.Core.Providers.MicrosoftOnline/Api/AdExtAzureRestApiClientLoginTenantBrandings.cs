/*
 * Fetches the default login branding at LoginTenantBrandings/0. The raw response is read first so
 * its status code can be checked before the body is deserialized.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using System;
using System.Net;
using System.Net.Http;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientLoginTenantBrandings : AdExtAzureRestApiClientBase
    {
        public AdExtAzureRestApiClientLoginTenantBrandings(string tenantId, string cspApplicationId,
            string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) :
            base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
        {
        }

        public LoginTenantBrandingsJsonModel GetLoginTenantBrandingsDefault()
        {
            var urlRequest = AdExtAzureUrl + "/api/LoginTenantBrandings/0";
            var rawResult = RestApiClient.GetAsyncResponseMessage(urlRequest, GenerateHeadersForRequest()).Result;

            // A 404 counts as no branding and yields an empty model instead of an error.
            if (rawResult.StatusCode == HttpStatusCode.NotFound)
            {
                return new LoginTenantBrandingsJsonModel();
            }

            // Any status other than 200 throws, including other 2xx codes. The message holds the
            // URL, the numeric status and the response body.
            if (rawResult.StatusCode != HttpStatusCode.OK)
            {
                var resultContent = rawResult.Content.ReadAsStringAsync().Result;
                throw new Exception(
                    $"Unxpected error on calling API endpoint:'{urlRequest}'. Status Code:'{(int) rawResult.StatusCode}'. Message:'{resultContent}'");
            }

            // Reached only on 200; the response already received is passed to
            // ProcessAsyncResponseMessage to be deserialized.
            var ret = RestApiClient
                .ProcessAsyncResponseMessage<LoginTenantBrandingsJsonModel>(rawResult).Result;
            return ret;
        }
    }
}
