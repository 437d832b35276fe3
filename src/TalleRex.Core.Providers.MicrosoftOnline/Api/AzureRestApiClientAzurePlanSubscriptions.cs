/*
 * Wraps Azure management REST calls for listing billing accounts, listing the customers under one
 * billing account, and creating a subscription through an alias. Each public method builds headers
 * with GetRequiredHeaders and sends its request through the base class's RequestManager. Customer
 * listing follows the NextLink of each page and merges every page into one result.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientAzurePlanSubscriptions : AzureRestApiClientBase
    {
        /// <summary>
        /// Caps the customer loop so it stops after 200 requests even if every page returns another
        /// NextLink.
        /// </summary>
        private const int MaxCustomerPages = 200;

        /// <summary>
        /// The second base argument is always null here.
        /// </summary>
        public AzureRestApiClientAzurePlanSubscriptions(string cspPartnerId,
                                                        string cspApplicationId,
                                                        string cspApplicationSecret,
                                                        string refreshToken,
                                                        IHttpClientFactory httpClientFactory) : base(cspPartnerId, null,
                                                                                                     cspApplicationId,
                                                                                                     cspApplicationSecret,
                                                                                                     refreshToken,
                                                                                                     httpClientFactory)
        {
        }

        public async Task <BillingAccounts> GetBillingAccounts()
        {
            var headerParameter = GetRequiredHeaders();

            return await RequestManager.Get<BillingAccounts>("/providers/Microsoft.Billing/billingaccounts/?api-version=2020-05-01",
                                                             "application/json",
                                                             headerParameter);
        }

        public async Task <AzurePlanCustomers> GetCustomersWithAzurePlan(string billingPlanName)
        {
            var headerParameters = GetRequiredHeaders();
            var customers = new List <AzurePlanCustomer>();
            string apiCall = "/providers/Microsoft.Billing/billingaccounts/" + billingPlanName +
                             "/customers?api-version=2020-05-01";

            // The loop ends when a page has no usable NextLink or after 200 pages. For example, if
            // the third page has no NextLink, three requests are made and their customers are
            // joined in order.
            for (int page = 0; apiCall != null && page < MaxCustomerPages; page++)
            {
                var response = await RequestManager.Get<AzurePlanCustomers>(apiCall,
                                                                            "application/json",
                                                                            headerParameters);

                // A null response or null Value adds nothing. A null response also yields a null
                // NextLink, so the loop ends.
                if (response?.Value != null)
                {
                    customers.AddRange(response.Value);
                }

                apiCall = ToRelativeUri(response?.NextLink);
            }

            return new AzurePlanCustomers
            {
                Value = customers.ToArray()
            };
        }

        /// <summary>
        /// Returns null for a null or empty link, which is what ends the paging loop.
        /// </summary>
        private static string ToRelativeUri(string nextLink)
        {
            if (!string.IsNullOrEmpty(nextLink))
            {
                return nextLink.Replace("https://management.azure.com/", string.Empty);
            }

            return null;
        }

        public async Task <NewCreatedSubscription> CreateSubscription(string billingScope, string displayName, string aliasName)
        {
            var headerParameter = GetRequiredHeaders();

            // Builds {"properties":{"billingScope":…,"displayName":…,"Workload":"Production"}}, so
            // Workload is fixed for every created subscription.
            var body = new JObject();
            var properties = new JObject
            {
                ["billingScope"] = billingScope,
                ["displayName"] = displayName,
                ["Workload"] = "Production"
            };
            body.Add("properties", properties);

            // PUTs the body to the alias named by aliasName and deserializes the reply into
            // NewCreatedSubscription.
            return await RequestManager.Put<NewCreatedSubscription>("/providers/Microsoft.Subscription/aliases/" + aliasName + "?api-version=2021-10-01",
                                                                    "application/json",
                                                                    headerParameter,
                                                                    body);
        }
    }
}
