using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;

/// <summary>
/// One page of AzureKeyVaultObjectItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureKeyVaultObjects
{
    [JsonProperty("value")] public AzureKeyVaultObjectItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
