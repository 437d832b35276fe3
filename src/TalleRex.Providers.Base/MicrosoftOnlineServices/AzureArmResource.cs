using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// An Azure Resource Manager resource as the REST API returns it; its settings are kept as they came
/// in Properties, so a resource read and written back keeps all of them.
/// </summary>
public class AzureArmResource
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("properties")]
    public JObject Properties { get; set; }
}
