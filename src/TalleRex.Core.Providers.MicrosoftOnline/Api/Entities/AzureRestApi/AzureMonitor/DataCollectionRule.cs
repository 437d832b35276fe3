using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureMonitor;

/// <summary>
/// An Azure Monitor data collection rule as Resource Manager returns it; Properties holds its
/// dataSources, destinations and dataFlows as they came.
/// </summary>
public class DataCollectionRule : GenericResource
{
    [JsonProperty("properties")] public JObject? Properties { get; set; }
}
