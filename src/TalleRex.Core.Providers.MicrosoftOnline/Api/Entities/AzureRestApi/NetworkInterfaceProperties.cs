/*
 * Maps a network interface's provisioning state, IP configurations, security group reference,
 * primary flag and MAC address. Every member is nullable, so absent keys leave null.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class NetworkInterfaceProperties
{
    [JsonProperty("provisioningState")] public string? ProvisioningState { get; set; }

    [JsonProperty("ipConfigurations")] public IpConfigurations[]? IpConfigurations { get; set; }

    [JsonProperty("networkSecurityGroup")] public SubnetResourceReference? NetworkSecurityGroup { get; set; }

    [JsonProperty("primary")] public bool? Primary { get; set; }

    [JsonProperty("macAddress")] public string? MacAddress { get; set; }
}
