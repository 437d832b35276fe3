using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.AzurePlan {
    /// <summary>
    /// An Azure entitlement cancellation request.
    /// Describes the required details when an entitlement is cancelled.
    /// </summary>
    public class AzureEntitlementCancelRequest {

        /// <summary>
        /// The reason for cancelling the Azure plan.
        /// </summary>
        [JsonProperty( "cancellationReason" )]
        public string CancellationReason { get; set; }

    }
}
