using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureMonitor;

/// <summary>
/// The properties of a data collection rule association: the rule's resource id and the
/// association's provisioning state.
/// </summary>
public class DataCollectionRuleAssociationProperties
{
    [JsonProperty("dataCollectionRuleId")] public string DataCollectionRuleId { get; set; }
    [JsonProperty("provisioningState")] public string ProvisioningState { get; set; }
}
