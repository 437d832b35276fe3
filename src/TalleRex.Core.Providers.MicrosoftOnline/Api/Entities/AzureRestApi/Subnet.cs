using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// An Azure Resource Manager subnet of a virtual network.
/// </summary>
public class Subnet
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("properties")] public SubnetProperties? Properties { get; set; }
}
