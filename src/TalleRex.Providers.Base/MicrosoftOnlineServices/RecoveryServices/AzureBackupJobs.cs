using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;

/// <summary>
/// One page of AzureBackupJobItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureBackupJobs
{
    [JsonProperty("value")] public AzureBackupJobItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
