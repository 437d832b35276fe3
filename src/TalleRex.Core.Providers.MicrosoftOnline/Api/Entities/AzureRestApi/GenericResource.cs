using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Any Azure Resource Manager resource, as the resources list returns it.
/// </summary>
public class GenericResource
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("type")] public string? Type { get; set; }
    [JsonProperty("location")] public string? Location { get; set; }
    [JsonProperty("kind")] public string? Kind { get; set; }
    [JsonProperty("tags")] public Dictionary<string, string>? Tags { get; set; }
}
