using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;

/// <summary>
/// One page of AzureVirtualMachineItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureVirtualMachines
{
    [JsonProperty("value")] public AzureVirtualMachineItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
