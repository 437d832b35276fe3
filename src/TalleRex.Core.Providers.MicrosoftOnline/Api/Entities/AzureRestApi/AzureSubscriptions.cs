/*
 * Wraps a subscription list response: the "value" array plus a separate "count" object, both
 * nullable.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class AzureSubscriptions
{
    [JsonProperty("value")] public AzureSubscription[]? Value { get; set; }
    [JsonProperty("count")] public AzureSubscriptionsCount? Count { get; set; }
}
