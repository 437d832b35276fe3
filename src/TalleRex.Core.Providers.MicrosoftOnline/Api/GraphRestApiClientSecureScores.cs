/*
 * Fetches Microsoft Graph secure score entries through the base class's standard REST client and
 * blocks until the typed result arrives.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientSecureScores : GraphRestApiClientBase
{
    #region constructors

    public GraphRestApiClientSecureScores(string tenantId, string tenantApplicationId, string tenantApplicationSecret,
        IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    #endregion constructors

    #region SecureScores

    public GraphSecureScores GetSecureScores(int? top = null)
    {
        var requestUri = "https://graph.microsoft.com/v1.0/security/secureScores";
        // Without a value, no query string is sent. A top of 5 gives ".../secureScores?$top=5".
        if (top.HasValue)
            requestUri += $"?$top={top.Value}";
        var result = RestApiClient.GetAsyncWithErrorContent<GraphSecureScores>(requestUri).Result;
        return result;
    }

    #endregion SecureScores
}
