using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;

/// <summary>
/// One page of AzureDefenderPlanItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureDefenderPlans
{
    [JsonProperty("value")] public AzureDefenderPlanItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
