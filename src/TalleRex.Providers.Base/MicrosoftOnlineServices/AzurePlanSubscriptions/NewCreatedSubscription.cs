using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// The subscription alias resource (Microsoft.Subscription/aliases) returned when a subscription is created; its properties hold subscriptionId and provisioningState.
/// </summary>
public class NewCreatedSubscription
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("properties")]
    public NewCreatedSubscriptionProperties Properties { get; set; }
}
