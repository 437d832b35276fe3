/*
 * Holds one page of resource providers from "value", along with the "nextLink" string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class ProviderListResult
{
    [JsonProperty("nextLink")] public string NextLink { get; set; }

    [JsonProperty("value")] public ResourceProvider[] Providers { get; set; }
}
