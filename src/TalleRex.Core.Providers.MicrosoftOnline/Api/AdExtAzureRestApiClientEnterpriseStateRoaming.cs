/*
 * Wraps a single GET of the roaming-settings endpoint, with ESRV2=true in the query, deserialized
 * into EnterpriseStateRoamingJsonModel.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using System.Net.Http;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientEnterpriseStateRoaming : AdExtAzureRestApiClientBase
    {
        public AdExtAzureRestApiClientEnterpriseStateRoaming(string tenantId, string cspApplicationId,
            string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) :
            base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
        {
        }

        public EnterpriseStateRoamingJsonModel GetEnterpriseStateRoaming()
        {
            var urlRequest = AdExtAzureUrl + "/api/RoamingSettings?ESRV2=true";
            // Blocks on .Result, so a faulted task reaches the caller as an AggregateException.
            // Headers are generated fresh for this one request.
            return RestApiClient.GetAsync<EnterpriseStateRoamingJsonModel>(urlRequest, GenerateHeadersForRequest())
                .Result;
        }
    }
}
