using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;

/// <summary>
/// One page of AzureBackupVaultItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureBackupVaults
{
    [JsonProperty("value")] public AzureBackupVaultItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
