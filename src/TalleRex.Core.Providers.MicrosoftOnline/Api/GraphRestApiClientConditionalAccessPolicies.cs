/*
 * Lists, creates, updates and deletes Entra ID conditional access policies against the Microsoft
 * Graph beta endpoint. Each method waits on the RestApiClient task directly, without a Task.Run
 * wrapper. Create and update bodies are serialized with null values dropped.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientConditionalAccessPolicies : GraphRestApiClientBase
    {
        public GraphRestApiClientConditionalAccessPolicies(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// Returns the deserialized collection response for all policies. The call blocks the
        /// current thread on task.Result.
        /// </summary>
        public GraphConditionalAccessPolicy GetConditionalAccessPolicies()
        {
            var url = "https://graph.microsoft.com/beta/identity/conditionalAccess/policies/";
            var task = RestApiClient.GetAsync<GraphConditionalAccessPolicy>(url);
            var result = task.Result;
            
            return result;
        }
        
        public GraphConditionalAccessPolicyItem AddConditionalAccessPolicy(GraphConditionalAccessPolicyItem policy)
        {
            var url = "https://graph.microsoft.com/beta/identity/conditionalAccess/policies/";
            // NullValueHandling.Ignore omits unset properties from the JSON, so only populated
            // fields reach Graph.
            var body = JsonConvert.SerializeObject(policy, Formatting.None, new JsonSerializerSettings() {NullValueHandling = NullValueHandling.Ignore});
            
            var task = RestApiClient.PostAsync<GraphConditionalAccessPolicyItem>(url, body);
            var result = task.Result;

            return result;
        }
        
        /// <summary>
        /// Because nulls are omitted, the PATCH changes only the fields set on policy. The response
        /// is awaited for completion and then discarded.
        /// </summary>
        public void UpdateConditionalAccessPolicy(string policyId, GraphConditionalAccessPolicyItem policy)
        {
            var url = $"https://graph.microsoft.com/beta/identity/conditionalAccess/policies/{policyId}";
            var body = JsonConvert.SerializeObject(policy, Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            var task = RestApiClient.PatchAsync<JObject>(url, body);
            task.Wait();
        }
        
        public void DeleteConditionalAccessPolicy(string policyId)
        {
            var url = $"https://graph.microsoft.com/beta/identity/conditionalAccess/policies/{policyId}";
            // task.Result is read only to wait for completion and to surface any failure; the
            // value is not used.
            var task = RestApiClient.DeleteAsync<JObject>(url);
            var result = task.Result;
        }
    }
}
