/*
 * Lists the management locks of one subscription through a single blocking GET, using the
 * inherited RequestManager and headers from GetRequiredHeaders.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientResourceLocks : AzureRestApiClientBase
    {
        private const string ApiVersionLocks = "2020-05-01";

        public AzureRestApiClientResourceLocks(
            string tenantId,
            string subscriptionId,
            string tenantApplicationId,
            string tenantApplicationSecret,
            System.Net.Http.IHttpClientFactory httpClientFactory
        ) : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        { }

        /// <summary>
        /// Returns the locks from one response, or null when the response or its Items is null.
        /// Request failures surface from .Result wrapped in an AggregateException.
        /// </summary>
        public AzureResourceLockItem[]? GetResourceLocks()
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureResourceLocks? resourceLocks = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureResourceLocks>(
                            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Authorization/locks?api-version={ApiVersionLocks}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return resourceLocks?.Items;
        }
    }
}
