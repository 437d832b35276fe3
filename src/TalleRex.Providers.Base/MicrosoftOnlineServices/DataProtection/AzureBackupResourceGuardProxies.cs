using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;

/// <summary>
/// One page of AzureBackupResourceGuardProxyItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureBackupResourceGuardProxies
{
    [JsonProperty("value")] public AzureBackupResourceGuardProxyItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
