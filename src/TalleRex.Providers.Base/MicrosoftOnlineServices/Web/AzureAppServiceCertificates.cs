using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Web;

/// <summary>
/// One page of AzureAppServiceCertificateItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureAppServiceCertificates
{
    [JsonProperty("value")] public AzureAppServiceCertificateItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
