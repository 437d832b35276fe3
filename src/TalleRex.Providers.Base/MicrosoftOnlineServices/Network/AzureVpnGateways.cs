using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// One page of AzureVpnGatewayItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureVpnGateways
{
    [JsonProperty("value")] public AzureVpnGatewayItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
