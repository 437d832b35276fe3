using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// An Azure Resource Manager virtual network.
/// </summary>
public class VirtualNetwork
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("location")] public string? LocationName { get; set; }
    [JsonProperty("properties")] public VirtualNetworkProperties Properties { get; set; }
}
