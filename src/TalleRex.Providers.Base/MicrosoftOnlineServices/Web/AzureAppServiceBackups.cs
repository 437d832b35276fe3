using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Web;

/// <summary>
/// One page of AzureAppServiceBackupItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureAppServiceBackups
{
    [JsonProperty("value")] public AzureAppServiceBackupItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
