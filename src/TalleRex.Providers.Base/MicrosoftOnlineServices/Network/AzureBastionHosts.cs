using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// One page of AzureBastionHostItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureBastionHosts
{
    [JsonProperty("value")] public AzureBastionHostItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
