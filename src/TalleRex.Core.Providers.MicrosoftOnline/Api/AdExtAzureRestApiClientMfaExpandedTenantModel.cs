/*
 * Issues one GET against MultiFactorAuthentication/GetOrCreateExpandedTenantModel and returns the
 * body as MfaExpandedTenantJsonModel.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using System.Net.Http;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientMfaExpandedTenantModel : AdExtAzureRestApiClientBase
    {
        public AdExtAzureRestApiClientMfaExpandedTenantModel(string tenantId, string cspApplicationId,
            string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) :
            base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
        {
        }

        public MfaExpandedTenantJsonModel GetMfaExpandedTenantModel()
        {
            var urlRequest = AdExtAzureUrl + "/api/MultiFactorAuthentication/GetOrCreateExpandedTenantModel";
            // Uses GetAsyncWithErrorContent rather than GetAsync and blocks on .Result, so a
            // faulted task reaches the caller as an AggregateException.
            return RestApiClient
                .GetAsyncWithErrorContent<MfaExpandedTenantJsonModel>(urlRequest, GenerateHeadersForRequest()).Result;
        }
    }
}
