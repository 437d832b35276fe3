/*
 * Manages Azure subscriptions through the Azure Resource Manager REST API. Rename changes the
 * display name of the subscription held by the base client. GetSubscriptions lists the
 * subscriptions the credentials can see. Both get headers first, then block on a thread-pool task
 * that runs the RequestManager call.
 */
using System;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
	public class AzureRestApiClientSubscription : AzureRestApiClientBase
	{
		public AzureRestApiClientSubscription(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
			: base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
		{
		}

		public void Rename(string subscriptionName)
		{

			var headerParameters = GetRequiredHeaders();

			// The projection initializer names the body property subscriptionName after the
			// parameter.
			var requestObject = new
			{
				subscriptionName
			};

			// Wait discards the response and only rethrows failures, wrapped in an
			// AggregateException.
			Task.Run(async () =>
			{
				return await RequestManager.Post($"subscriptions/{this.SubscriptionId}/providers/Microsoft.Subscription/rename?api-version=2020-09-01", "application/json", headerParameters, requestObject);
			}).Wait();
		}

		/// <summary>
		/// Not scoped to SubscriptionId; the whole wrapper is returned, not just its items.
		/// </summary>
		public AzureSubscriptions GetSubscriptions()
		{
			var headerParameters = GetRequiredHeaders();

			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSubscriptions>("/subscriptions?api-version=2020-01-01", "application/json", headerParameters);
			}).Result;

			return result;
		}
	}
}
