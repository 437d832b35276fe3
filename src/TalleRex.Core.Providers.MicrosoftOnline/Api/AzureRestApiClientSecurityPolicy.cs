/*
 * Reads and replaces the default Security Center policy of one subscription. Each call blocks on
 * an asynchronous request through the inherited RequestManager. Both methods address the same
 * resource path, so a policy read with GetSecurityPolicy can be changed and passed back to
 * UpdateSecurityPolicy.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientSecurityPolicy : AzureRestApiClientBase
    {
        public AzureRestApiClientSecurityPolicy(
            string tenantId,
            string subscriptionId,
            string tenantApplicationId,
            string tenantApplicationSecret,
            System.Net.Http.IHttpClientFactory httpClientFactory
        ) : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// Returns the deserialized policy from a single GET.
        /// </summary>
        public SecurityPolicy GetSecurityPolicy()
        {
            var requiredHeaders = GetRequiredHeaders();
            var item = System.Threading.Tasks.Task.Run(
                    async () => await RequestManager.Get<SecurityPolicy>($"subscriptions/{SubscriptionId}//providers/microsoft.Security/policies/default?api-version=2015-06-01-preview", "application/json", requiredHeaders)
                )
                .Result;

            return item;
        }

        /// <summary>
        /// Sends the whole policy object in a PUT to the same path GetSecurityPolicy reads, and
        /// returns the object RequestManager.Put deserializes from the reply.
        /// </summary>
        public SecurityPolicy UpdateSecurityPolicy(SecurityPolicy securityPolicy)
        {
            var requiredHeaders = GetRequiredHeaders();
            var item = System.Threading.Tasks.Task.Run(
                    async () => await RequestManager.Put<SecurityPolicy>($"subscriptions/{SubscriptionId}//providers/microsoft.Security/policies/default?api-version=2015-06-01-preview", "application/json", requiredHeaders, securityPolicy)
                )
                .Result;

            return item;
        }
    }
}
