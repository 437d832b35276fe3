using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// One IP configuration of a network interface.
/// </summary>
public class IpConfigurations
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("properties")] public IpConfigurationsProperties? Properties { get; set; }
}
