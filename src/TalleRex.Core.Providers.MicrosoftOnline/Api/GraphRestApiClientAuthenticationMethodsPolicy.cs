/*
 * Reads and patches the tenant's authentication methods policy on the Microsoft Graph beta
 * endpoint. Both calls use the base class RestApiClient and block until they finish.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
  public class GraphRestApiClientAuthenticationMethodsPolicy : GraphRestApiClientBase
  {
    #region " Constructors "
    public GraphRestApiClientAuthenticationMethodsPolicy(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }
    #endregion


      public GraphAuthenticationMethodsPolicy GetAuthenticationMethodsPolicy()
      {
          return Task.Run(async () => await this.RestApiClient.GetAsync<GraphAuthenticationMethodsPolicy>($"https://graph.microsoft.com/beta/authenticationMethodsPolicy")).Result;
      }
        public void UpdateAuthenticationMethodsPolicy(GraphAuthenticationMethodsPolicy policy)
        {
            // Null properties are left out of the JSON, so the PATCH sends only the fields set on
            // the policy object, and Graph keeps the current values of the others.
            string policyObject = JsonConvert.SerializeObject(policy, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            Task.Run(async () => await this.RestApiClient.PatchAsync($"https://graph.microsoft.com/beta/authenticationMethodsPolicy", policyObject)).Wait();
        }
    }
}
