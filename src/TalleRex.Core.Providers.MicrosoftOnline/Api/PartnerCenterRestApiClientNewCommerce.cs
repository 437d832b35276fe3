using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// PartnerCenterRestApiClient for New Commerce provisioning
    /// https://learn.microsoft.com/en-us/partner-center/modern-commerce/licensing-transition-to-modern-commerce
    /// </summary>
    public class PartnerCenterRestApiClientNewCommerce : PartnerCenterRestApiClientBase
    {
        /// <summary>
        /// This root differs from the base ResourceUrl, and the two CSV methods switch both
        /// authentication and requests over to it.
        /// </summary>
        private const string RESOURCE_URL = "https://api.partner.microsoft.com";
        private const string API_VERSION = "v1.0";

        public PartnerCenterRestApiClientNewCommerce(string partnerId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory)
            : base(partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
        }

        /// <summary>
        /// Downloads offer matrix csv file
        /// </summary>        
        /// <returns></returns>
        public string GetOfferMatrixCsv(string month)
        {
            // Use the new API URL
            ResourceUrlForAuth = RESOURCE_URL;
            // Replaces the shared request manager, so later calls on this instance, including the
            // migration methods, also go to this root.
            RequestManager = new PartnerCenterRestApiRequestManager(RESOURCE_URL);

            var headParams = GetRequiredHeaders();
            // Returns the raw response body as text.
            return RequestManager.Get($"{API_VERSION}/sales/offermatrix(Month='{month}')/$value", "application/json", headParams).Result;
        }

        /// <summary>
        /// Gets the price sheet for a given market, defaults to the default market if not set, au for azure australia
        /// </summary>
        /// <param name="market"></param>
        /// <returns></returns>
        public string GetPriceSheetCsv(string market)
        {
            // Use the new API URL
            ResourceUrlForAuth = RESOURCE_URL;
            RequestManager = new PartnerCenterRestApiRequestManager(RESOURCE_URL);

            var headParams = GetRequiredHeaders();
            return RequestManager.Get($"{API_VERSION}/sales/pricesheets(Market='{market}',PricesheetView='updatedlicensebased')/$value", "application/json", headParams).Result;
        }

        /// <summary>
        /// Validates whether subscriptions can be migrated to the New Commerce platform.
        /// </summary>
        /// <param name="tenantId">The tenant to migrate</param>
        /// <param name="subscriptionId">Subscription identifier tod migrate to New Commerce. Must be non empty and non null.</param>
        /// <returns>API response.</returns>
        public JObject ValidateSubscriptionForMigration(string tenantId, string subscriptionId)
        {
            // A null id is sent as an empty string, not omitted.
            var validationPayload = new
            {
                subscriptionIds = subscriptionId ?? ""
            };

            var headParams = GetRequiredHeaders();
            // ApiVersion here is the base "v1", not API_VERSION, unlike the CSV calls.
            return RequestManager.Post<JObject>($"{ApiVersion}/customers/{tenantId}/migrations/newcommerce/validate", headParams, "application/json", validationPayload).Result;
        }

        /// <summary>
        /// Migrates a subscriptions to the New Commerce platform.
        /// </summary>
        /// <param name="tenantId">The tenant to migrate.</param>
        /// <param name="subscriptionId">Subscription identifier tod migrate to New Commerce. Must be non empty and non null.</param>
        /// <returns>API response.</returns>
        public JObject CreateNewCommerceMigration(string tenantId, string subscriptionId)
        {
            var validationPayload = new
            {
                subscriptionIds = subscriptionId ?? "",
                toBillingCycle = "P1M",
                toTermDuration = "Monthly"
            };

            var headParams = GetRequiredHeaders();
            return RequestManager.Post<JObject>($"{ApiVersion}/customers/{tenantId}/migrations/newcommerce", headParams, "application/json", validationPayload).Result;
        }

        /// <summary>
        /// Gets a migration by its identifier.
        /// </summary>
        /// <param name="tenantId">The tenant.</param>
        /// <param name="migrationId">The migration identifier.</param>
        /// <returns>The migration.</returns>
        public JObject GetNewCommerceMigration(string tenantId, string migrationId)
        {
            var headParams = GetRequiredHeaders();
            return RequestManager.Get<JObject>($"{ApiVersion}/customers/{tenantId}/migrations/newcommerce/{migrationId}", "application/json", headParams).Result;
        }
    }
}
