using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Web;

/// <summary>
/// One page of AzureAppServiceItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureAppServices
{
    [JsonProperty("value")] public AzureAppServiceItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
