using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;

/// <summary>
/// One page of AzureRecoveryServicesVaultItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureRecoveryServicesVaults
{
    [JsonProperty("value")] public AzureRecoveryServicesVaultItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
