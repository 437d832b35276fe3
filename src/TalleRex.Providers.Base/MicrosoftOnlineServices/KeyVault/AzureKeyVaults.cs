using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;

/// <summary>
/// One page of AzureKeyVaultItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureKeyVaults
{
    [JsonProperty("value")] public AzureKeyVaultItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
