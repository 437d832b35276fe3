/*
 * Gives monitor resources their shared id, location, type and name fields, and derives the
 * resource group from the id.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

public class BaseProperties
{
    [JsonProperty("id")] public string? ResourceId { get; set; }

    [JsonProperty("location")] public string LocationName { get; set; }

    [JsonProperty("type")] public string? Type { get; set; }

    [JsonProperty("name")] public string Name { get; set; }

    /// <summary>
    /// This is the fifth '/'-separated segment of the id, for example "rg1" from
    /// "/subscriptions/s1/resourceGroups/rg1/...". A null id gives null.
    /// </summary>
    public string ResourceGroup => ResourceId?.Split('/')[4];
}
