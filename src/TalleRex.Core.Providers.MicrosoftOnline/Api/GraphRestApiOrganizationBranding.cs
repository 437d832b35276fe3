/*
 * Reads the default organization branding localization for a tenant from Graph v1.0 through the
 * inherited RestApiClient. A 404 answer gives null, any other non-200 status throws with the
 * status code and response body, and a 200 body is deserialized into a branding object.
 */
using System;
using System.Net;
using System.Net.Http;

using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiOrganizationBranding : GraphRestApiClientBase
    {
        public GraphRestApiOrganizationBranding(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
            : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        public GraphOrganizationBranding GetDefaultBranding(string tenantId)
        {
            // The tenantId passed to this call, not the constructor's, goes into the organization
            // path.
            string uri = $"https://graph.microsoft.com/v1.0/organization/{tenantId}/branding/localizations/default/";

            HttpResponseMessage response = RestApiClient.GetAsyncResponseMessage(uri).Result;
            // Not-found is reported as null, so callers can tell it apart from a failed call.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            // Any status other than exactly 200 throws, including other success codes.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                string content = response.Content.ReadAsStringAsync().Result;
                throw new Exception($"Unxpected error on calling API endpoint:'{uri}'. Status Code:'{(int)response.StatusCode}'. Message:'{content}'");
            }

            return RestApiClient.ProcessAsyncResponseMessage<GraphOrganizationBranding>(response).Result;
        }
    }
}
