using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;

/// <summary>
/// One page of AzureManagedDiskItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureManagedDisks
{
    [JsonProperty("value")] public AzureManagedDiskItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
