using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// The properties of a subscription alias: the new subscription's id and the state of its creation (Accepted, Succeeded, Failed, Canceled).
/// </summary>
public class NewCreatedSubscriptionProperties
{
    [JsonProperty("subscriptionId")]
    public string SubscriptionId { get; set; }

    [JsonProperty("provisioningState")]
    public string ProvisioningState { get; set; }
}
