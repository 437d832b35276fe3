/*
 * Lists the tenant's Apple VPP tokens from the Graph v1.0 deviceAppManagement endpoint. Sending
 * the request, handling its status and deserializing the result are left to
 * RestApiClient.GetAsyncWithErrorContent.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientAppleVppToken : GraphRestApiClientBase
    {

        #region " Constructors "
        public GraphRestApiClientAppleVppToken(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }
        #endregion

        public GraphAppleVppToken GetAppleVppTokens()
        {
            var url = "https://graph.microsoft.com/v1.0/deviceAppManagement/vppTokens";

            // Task.Run moves the await onto the thread pool before Result blocks, so the call does
            // not wait on the caller's synchronization context.
            var graphAppleVppToken = Task.Run(async() => await this.RestApiClient.GetAsyncWithErrorContent<GraphAppleVppToken>(url)).Result;
          
            return graphAppleVppToken;
        }
    }
}
