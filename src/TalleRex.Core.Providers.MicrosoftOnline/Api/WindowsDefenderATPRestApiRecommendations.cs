using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Reads a tenant's Defender for Endpoint security recommendations through the read-only
    /// DefenderSecurityReadClient (app-only token of the tenant app). An error status comes back as a
    /// result with HasErrors set, not as an exception.
    /// </summary>
    public class WindowsDefenderATPRestApiRecommendations
    {
        private readonly DefenderSecurityReadClient _readClient;

        public WindowsDefenderATPRestApiRecommendations(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
        {
            _readClient = new DefenderSecurityReadClient(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory);
        }

        /// <summary>
        /// All recommendations, or only those with the given status (e.g. "Active") when one is given.
        /// </summary>
        public WindowsDefenderAtpRecommendationsJson GetRecommendations(string status = null)
        {
            var path = string.IsNullOrEmpty(status)
                ? "recommendations"
                : "recommendations?$filter=status eq '" + status.Replace("'", "''") + "'";

            var response = Task.Run(async () => await _readClient.GetEndpointAsync(path)).Result;
            if (response.StatusCode < 200 || response.StatusCode > 299)
            {
                return new WindowsDefenderAtpRecommendationsJson
                {
                    HasErrors = true,
                    Url = path,
                    ErrorStatusCode = (HttpStatusCode)response.StatusCode,
                    ErrorResponseContent = response.Content
                };
            }

            var result = string.IsNullOrEmpty(response.Content)
                ? new WindowsDefenderAtpRecommendationsJson()
                : JsonConvert.DeserializeObject<WindowsDefenderAtpRecommendationsJson>(response.Content) ?? new WindowsDefenderAtpRecommendationsJson();
            result.Url = path;
            return result;
        }
    }
}
