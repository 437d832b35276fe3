using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.AzurePlan {
    /// <summary>
    /// An Azure entitlement response.
    /// </summary>
    public class AzureEntitlementResponse {

        /// <summary>
        /// A list of Azure entitlements (Azure plans offered by the customer).
        /// </summary>
        [JsonProperty( "items" )]
        public AzureEntitlement[] Entitlements { get; set; }

    }
}
