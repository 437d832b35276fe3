/*
 * Maps the "count" object of a subscription list: a 64-bit "value" total and its "type" label.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class AzureSubscriptionsCount
{
    [JsonProperty("type")] public string Type { get; set; }

    [JsonProperty("value")] public long Value { get; set; }
}
