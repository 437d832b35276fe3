using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// REST API client for Microsoft Graph Authorization Policy endpoints.
    /// Handles retrieving and updating tenant-wide authorization and authentication flows policies.
    /// </summary>
    public class GraphRestApiClientAuthorizationPolicy : GraphRestApiClientBase
    {
        /// <summary>
        /// No Partner Center consent step runs here; the tenant app registration must already hold
        /// the Policy permissions these calls need.
        /// </summary>
        public GraphRestApiClientAuthorizationPolicy(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// Gets the tenant-wide authorization policy, which includes settings related to user consent for apps and applications.
        /// </summary>
        public GraphAuthorizationPolicy GetAuthorizationPolicy()
        {
            var url = $"{GraphUrl}/policies/authorizationPolicy";
            // Blocks on .Result, so a failed request surfaces as an AggregateException and not as
            // the inner exception.
            return RestApiClient.GetAsync<GraphAuthorizationPolicy>(url).Result;
        }

        /// <summary>
        /// Gets the tenant-wide authentication flows policy, which includes settings related to B2B direct connect and external user invitations.
        /// </summary>
        public GraphAuthenticationFlowsPolicy GetAuthenticationFlowsPolicy()
        {
            var url = $"{GraphUrl}/policies/authenticationFlowsPolicy";
            return RestApiClient.GetAsync<GraphAuthenticationFlowsPolicy>(url).Result;
        }

        /// <summary>
        /// Updates the permission grant policies assigned to the default user role permissions in the authorization policy.
        /// This controls what consent settings are enforced for users.
        /// </summary>
        /// <param name="permissionGrantPoliciesAssigned">Array of permission grant policy IDs to assign (e.g., "ManagePermissionGrantsForSelf.microsoft-user-default-low")</param>
        public void UpdatePermissionGrantPoliciesAssigned(string[] permissionGrantPoliciesAssigned)
        {
            var url = $"{GraphUrl}/policies/authorizationPolicy";
            
            // The array is sent whole, so it replaces the assigned list instead of adding to it;
            // an empty array clears every assignment.
            var payload = new JObject
            {
                ["defaultUserRolePermissions"] = new JObject
                {
                    ["permissionGrantPoliciesAssigned"] = JToken.FromObject(permissionGrantPoliciesAssigned)
                }
            };
            
            // The PATCH body carries only this one nested property, so other settings in the
            // authorization policy are left as they are; the response body is not used.
            Task.Run(async () => await RestApiClient.PatchAsync<string>(url, payload)).Wait();
        }
    }
}
