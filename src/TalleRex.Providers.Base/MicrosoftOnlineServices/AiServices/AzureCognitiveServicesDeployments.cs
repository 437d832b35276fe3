using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;

/// <summary>
/// One page of AzureCognitiveServicesDeploymentItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureCognitiveServicesDeployments
{
    [JsonProperty("value")] public AzureCognitiveServicesDeploymentItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
