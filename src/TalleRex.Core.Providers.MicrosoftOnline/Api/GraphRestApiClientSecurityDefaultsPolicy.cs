using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientSecurityDefaultsPolicy : GraphRestApiClientBase
{
    #region constructors

    /// <summary>
    /// Graph API, Tenant Application Id and Secret access
    /// </summary>
    /// <param name="tenantId">Can be a domain e.g. 'contoso.com' or a guid/string ID e.g. '00000000-0000-0000-0000-000000000000'</param>
    /// <param name="tenantApplicationId">The Azure AD application client/app id with Graph Permissions</param>
    /// <param name="tenantApplicationSecret">The Azure AD application client/app secret with Graph Permissions</param>
    /// <param name="httpClientFactory">The http client factory</param>
    public GraphRestApiClientSecurityDefaultsPolicy(string tenantId, string tenantApplicationId, string tenantApplicationSecret,IHttpClientFactory httpClientFactory)
        : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    #endregion constructors

    #region SecurityDefaultsPolicy

    public GraphSecurityDefaultsPolicy GetSecurityDefaultsPolicy()
    {
        var requestUri = @"https://graph.microsoft.com/v1.0/policies/identitySecurityDefaultsEnforcementPolicy";
        
        var result = RestApiClient.GetAsyncWithErrorContent<GraphSecurityDefaultsPolicy>(requestUri).Result;

        return result;
    }

    /// <summary>
    /// Sends PATCH; properties left null stay unchanged on the policy.
    /// </summary>
    public void UpdateSecurityDefaultsPolicy(GraphSecurityDefaultsPolicy policy)
    {
        var requestUri = @"https://graph.microsoft.com/v1.0/policies/identitySecurityDefaultsEnforcementPolicy";

        // Serialize properly: ignore null values so Graph does not receive "policyName": null etc.
        var body = JsonConvert.SerializeObject(policy, Formatting.None, new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        });

        // The response is parsed but not used; the call blocks until the PATCH finishes.
        var result = RestApiClient.PatchAsync<JObject>(requestUri, body).Result;
    }

    #endregion SecurityDefaultsPolicy
}
