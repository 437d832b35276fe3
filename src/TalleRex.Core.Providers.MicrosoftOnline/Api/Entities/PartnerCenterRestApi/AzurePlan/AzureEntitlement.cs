using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.AzurePlan {
    /// <summary>
    /// An Azure entitlement. Describes the status of a customer's Azure plan.
    /// </summary>
    public class AzureEntitlement {

        /// <summary>
        /// The unique identifier of the entitlement.
        /// Read-only.
        /// </summary>
        [JsonProperty( "id" )]
        public string Id { get; set; }


        /// <summary>
        /// The friendly name of the entitlement.
        /// Read-only.
        /// </summary>
        [JsonProperty( "friendlyName" )]
        public string FriendlyName { get; set; }


        /// <summary>
        /// The status of the entitlement.
        /// Read-only.
        /// </summary>
        [JsonProperty( "status" )]
        public string Status { get; set; }


        /// <summary>
        /// The subscription identifier.
        /// Read-only.
        /// </summary>
        [JsonProperty( "subscriptionId" )]
        public string SubscriptionId { get; set; }

    }
}
