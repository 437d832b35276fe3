/*
 * Wraps the Partner Center calls for Azure plan entitlements: listing, cancelling and reactivating
 * them, and fetching price sheets. The list and price sheet calls block on the inherited
 * RequestManager and send headers from GetRequiredHeaders. Cancel and reactivate post through
 * RestApiCalls to paths under RootUrl. Only listing retries: after a 401 it invalidates the token
 * and calls once more, whether the error arrives bare or wrapped in an AggregateException. Every
 * response is mapped to AzurePlanEntitlement by Convert, and ConvertAnswer fills in the ids when a
 * post returns no body.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.AzurePlan;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Partner Center Rest Api client for Azure Plan. Azure Plan used to be called Azure Monetization.
    /// See https://docs.microsoft.com/en-us/partner-center/develop/reference-monetization-services.
    /// </summary>
    public class PartnerCenterRestApiClientAzurePlan : PartnerCenterRestApiClientBase
    {
        /// <summary>
        /// Sent as the cancellation reason in every cancel request body.
        /// </summary>
        private const string AzureEntitlementCancellationReason = "compromise";

        public PartnerCenterRestApiClientAzurePlan(string partnerId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
        }

        /// <summary>
        /// Any failure other than a 401 propagates unchanged.
        /// </summary>
        public AzurePlanEntitlement[] GetAzureEntitlements(string tenantId, string subscriptionId)
        {
            try
            {
                return GetAzureEntitlementsInternal(tenantId, subscriptionId);
            }
            catch (AggregateException ae) when (ae.InnerException is PartnerCenterRestApiException pcrae && pcrae.Code == 401)
            {
                // Only the immediate InnerException is checked. The retry runs inside this
                // handler, so a second failure is not caught by the next clause and propagates to
                // the caller.
                InvalidateToken();
                return GetAzureEntitlementsInternal(tenantId, subscriptionId);
            }
            catch (PartnerCenterRestApiException pcrae) when (pcrae.Code == 401)
            {
                // Handles a 401 that is thrown directly rather than wrapped in an
                // AggregateException.
                InvalidateToken();
                return GetAzureEntitlementsInternal(tenantId, subscriptionId);
            }
        }

        private AzurePlanEntitlement[] GetAzureEntitlementsInternal(string tenantId, string subscriptionId)
        {
            // Task.Run(...).Result blocks the caller and wraps any failure in an
            // AggregateException, which is why the public method filters on both exception shapes.
            var headParams = GetRequiredHeaders();
            // https://partner.microsoft.com/en-us/dashboard/v1/customers/:customer-id/subscriptions/:subscription-id/azureEntitlements
            return Task.Run(async () => await RequestManager.Get<AzureEntitlementResponse>($"{ApiVersion}/customers/{tenantId}/subscriptions/{subscriptionId}/azureentitlements ", "application/json", headParams)).Result.Entitlements.Select(Convert).ToArray();
        }

        public async Task<AzurePlanEntitlement> CancelAzureEntitlement(string tenantId, string azurePlanSubscriptionId, string entitlementId)
        {
            var restCallUrl = $"{RootUrl}/customers/{tenantId}/subscriptions/{azurePlanSubscriptionId}/azureEntitlements/{entitlementId}/cancel";
            var azureEntitlement = new AzureEntitlementCancelRequest { CancellationReason = AzureEntitlementCancellationReason };
            var answer = await RestApiCalls.PostAsync<AzureEntitlement>(restCallUrl, azureEntitlement);
            return ConvertAnswer(answer, azurePlanSubscriptionId, entitlementId);
        }

        public async Task<AzurePlanEntitlement> ReactivateAzureEntitlement(string tenantId, string azurePlanSubscriptionId, string entitlementId)
        {
            var restCallUrl = $"{RootUrl}/customers/{tenantId}/subscriptions/{azurePlanSubscriptionId}/azureEntitlements/{entitlementId}/reactivate";
            // The reactivate call posts an empty string as its body.
            var answer = await RestApiCalls.PostAsync<AzureEntitlement>(restCallUrl, string.Empty);
            return ConvertAnswer(answer, azurePlanSubscriptionId, entitlementId);
        }

        private static AzurePlanEntitlement ConvertAnswer(AzureEntitlement answer, string azurePlanSubscriptionId, string entitlementId)
        {
            // A null answer yields an entitlement that carries only the requested Id and
            // SubscriptionId. FriendlyName and Status keep their defaults.
            if (answer == null)
            {
                return new AzurePlanEntitlement { Id = entitlementId, SubscriptionId = azurePlanSubscriptionId };
            }

            return Convert(answer);
        }

        /// <summary>
        /// Copies four fields one to one.
        /// </summary>
        private static AzurePlanEntitlement Convert(AzureEntitlement entitlement)
        {
            return new AzurePlanEntitlement
            {
                Id = entitlement.Id,
                FriendlyName = entitlement.FriendlyName,
                SubscriptionId = entitlement.SubscriptionId,
                Status = entitlement.Status
            };
        }

        /// <summary>
        /// Market and view are inserted verbatim into the OData-style path. The raw JObject is
        /// returned without mapping, and no 401 retry is made.
        /// </summary>
        public JObject GetPricesSheets(string market, string pricesSheetView)
        {
            var headParams = GetRequiredHeaders();
            // https://learn.microsoft.com/en-us/partner-center/marketplace/azure-pricing-sheet-faqs#how-can-i-access-price-sheet-and-rate-card-via-api
            // and https://learn.microsoft.com/en-us/partner-center/developer/operations/get-pricesheet
            return Task.Run(async () => await RequestManager.Get<JObject>($"{ApiVersion}/sales/pricesheets(Market='{market}',PricesheetView='{pricesSheetView}')/$value", "application/json", headParams)).Result;
        }
    }
}
