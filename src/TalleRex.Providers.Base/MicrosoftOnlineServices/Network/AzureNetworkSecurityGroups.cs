using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// One page of AzureNetworkSecurityGroupItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureNetworkSecurityGroups
{
    [JsonProperty("value")] public AzureNetworkSecurityGroupItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
