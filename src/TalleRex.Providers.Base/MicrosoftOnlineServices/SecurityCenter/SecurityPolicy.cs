using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;

/// <summary>
/// A subscription's Security Center policy resource (microsoft.Security/policies). It is read and
/// written back whole, so its settings are kept as they came in Properties.
/// </summary>
public class SecurityPolicy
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
