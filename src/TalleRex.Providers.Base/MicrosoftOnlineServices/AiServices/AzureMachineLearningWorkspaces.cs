using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;

/// <summary>
/// One page of AzureMachineLearningWorkspaceItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureMachineLearningWorkspaces
{
    [JsonProperty("value")] public AzureMachineLearningWorkspaceItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
