using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;

/// <summary>
/// One page of AzureVmExtensionItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureVirtualMachineExtensions
{
    [JsonProperty("value")] public AzureVmExtensionItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
