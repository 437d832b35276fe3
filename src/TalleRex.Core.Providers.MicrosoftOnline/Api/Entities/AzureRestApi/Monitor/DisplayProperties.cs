/*
 * Maps the display text of an operation: provider, resource, operation and description, each an
 * optional string taken straight from the JSON.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

public class DisplayProperties
{
    [JsonProperty("provider")] public string? Provider { get; set; }

    [JsonProperty("resource")] public string? Resource { get; set; }

    [JsonProperty("operation")] public string? Operation { get; set; }

    [JsonProperty("description")] public string? Description { get; set; }
}
