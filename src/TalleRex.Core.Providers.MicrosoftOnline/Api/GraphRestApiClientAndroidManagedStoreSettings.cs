/*
 * Reads the tenant's Android managed store account enterprise settings from the Microsoft Graph
 * beta endpoint. It uses the RestApiClient inherited from GraphRestApiClientBase, which the
 * constructor sets up from the tenant id, application id, secret and HTTP client factory.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using System.Net;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientAndroidManagedStoreSettings : GraphRestApiClientBase
    {
        #region " Constructors "
        public GraphRestApiClientAndroidManagedStoreSettings(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }
        #endregion

        public GraphAndroidManagedStoreSettings GetAndroidManagedStoreSettings()
        {
            var apiEndpoint = "https://graph.microsoft.com/beta/deviceManagement/androidManagedStoreAccountEnterpriseSettings";

            var response = RestApiClient.GetAsyncResponseMessage(apiEndpoint).Result;
            // A 400 response gives null rather than an exception, so callers must treat null as
            // settings that are not available.
            if (response.StatusCode == HttpStatusCode.BadRequest) return null;
            // Any other status except 200 throws, and the response body is copied into the
            // message.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                var result1 = response.Content.ReadAsStringAsync().Result;
                throw new Exception($"Unxpected error on calling API endpoint:'{apiEndpoint}'. Status Code:'{(int)response.StatusCode}'. Message:'{result1}'");
            }

            // Only a 200 response gets here; the body is deserialized through the client helper,
            // and Result blocks until that finishes.
            var tenantGraphAndroidManagedStoreSettings = RestApiClient.ProcessAsyncResponseMessage<GraphAndroidManagedStoreSettings>(response).Result as GraphAndroidManagedStoreSettings;

            return tenantGraphAndroidManagedStoreSettings;
        }
    }
}
