/*
 * Reads MDM application entries from the MdmApplications endpoint. It can return the whole list,
 * or one entry by object id as an extended model.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientMdmApplications : AdExtAzureRestApiClientBase
    {
        public AdExtAzureRestApiClientMdmApplications(string tenantId, string cspApplicationId, string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) : base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
        {
        }

        public List<MdmApplicationJsonModel> GetMdmApplications()
        {
            var urlRequest = AdExtAzureUrl + "/api/MdmApplications";
            // The response is read as an array and then copied into a List. A null result would
            // make ToList throw ArgumentNullException.
            return RestApiClient.GetAsync<MdmApplicationJsonModel[]>(urlRequest, GenerateHeadersForRequest()).Result
                .ToList();
        }

        public MdmApplicationJsonModelExtended GetMdmApplication(string objectId)
        {
            // objectId is appended as-is, without URL encoding, so a null id leaves the path
            // ending in a slash.
            var urlRequest = AdExtAzureUrl + "/api/MdmApplications/"+objectId;
            return  RestApiClient.GetAsync<MdmApplicationJsonModelExtended>(urlRequest, GenerateHeadersForRequest()).Result;
        }
    }
}
