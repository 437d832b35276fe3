using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;

/// <summary>
/// The properties of a Security Center policy: who is told of alerts, and the other settings kept as they came.
/// </summary>
public class SecurityPolicyProperties
{
    [JsonProperty("securityContactConfiguration")]
    public SecurityContactConfiguration SecurityContactConfiguration { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken> OtherProperties { get; set; }
}
