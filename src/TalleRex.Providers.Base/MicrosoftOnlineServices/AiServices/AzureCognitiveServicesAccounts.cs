using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;

/// <summary>
/// One page of AzureCognitiveServicesAccountItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureCognitiveServicesAccounts
{
    [JsonProperty("value")] public AzureCognitiveServicesAccountItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
