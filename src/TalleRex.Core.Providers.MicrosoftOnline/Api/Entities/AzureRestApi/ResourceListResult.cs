/*
 * Holds one page of generic resources plus the optional "nextLink" string. Both stay null when the
 * keys are absent.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class ResourceListResult
{
    [JsonProperty("nextLink")] public string? NextLink { get; set; }

    [JsonProperty("value")] public GenericResource[]? Resources { get; set; }
}
