using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// One page of AzurePublicIpAddressItem as the Azure Resource Manager lists them.
/// </summary>
public class AzurePublicIpAddresses
{
    [JsonProperty("value")] public AzurePublicIpAddressItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
