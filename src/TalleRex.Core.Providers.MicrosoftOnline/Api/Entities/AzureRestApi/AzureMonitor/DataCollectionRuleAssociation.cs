using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureMonitor;

/// <summary>
/// An Azure Monitor data collection rule association as Resource Manager returns it: Id is its
/// resource path ({resource}/providers/Microsoft.Insights/dataCollectionRuleAssociations/{Name}),
/// Properties names the rule it points to.
/// </summary>
public class DataCollectionRuleAssociation
{
    [JsonProperty("id")] public string Id { get; set; }
    [JsonProperty("name")] public string Name { get; set; }
    [JsonProperty("properties")] public DataCollectionRuleAssociationProperties Properties { get; set; }
}
