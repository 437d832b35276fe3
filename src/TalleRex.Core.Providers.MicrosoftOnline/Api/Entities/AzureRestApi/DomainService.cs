/*
 * Maps one domain service resource from JSON and derives its resource group from the resource id.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class DomainService
{
    [JsonProperty("id")] public string? Id { get; set; }

    [JsonProperty("location")] public string? LocationName { get; set; }

    [JsonProperty("type")] public string? Type { get; set; }

    [JsonProperty("name")] public string? Name { get; set; }

    [JsonProperty("properties")] public DomainServiceProperties? Properties { get; set; }

    /// <summary>
    /// Takes the fifth '/'-separated segment of the id: "/subscriptions/s1/resourceGroups/rg1/..."
    /// splits into "", "subscriptions", "s1", "resourceGroups", "rg1", so index 4 gives "rg1". A
    /// null Id gives null.
    /// </summary>
    [JsonIgnore] public string? ResourceGroup => Id?.Split('/')?[4];
}
