using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;

/// <summary>
/// One page of AzureDefenderSecurityContactItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureDefenderSecurityContacts
{
    [JsonProperty("value")] public AzureDefenderSecurityContactItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
