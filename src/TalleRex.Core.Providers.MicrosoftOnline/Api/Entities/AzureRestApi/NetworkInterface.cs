using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// An Azure Resource Manager network interface.
/// </summary>
public class NetworkInterface
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("type")] public string? Type { get; set; }
    [JsonProperty("location")] public string? LocationName { get; set; }
    [JsonProperty("properties")] public NetworkInterfaceProperties? Properties { get; set; }
}
