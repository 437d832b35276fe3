using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// One page of AzureApplicationGatewayItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureApplicationGateways
{
    [JsonProperty("value")] public AzureApplicationGatewayItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
