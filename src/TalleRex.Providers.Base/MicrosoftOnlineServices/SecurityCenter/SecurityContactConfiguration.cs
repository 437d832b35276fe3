using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;

/// <summary>
/// The security contacts of a Security Center policy: the e-mail addresses that alerts go to, and the other
/// contact settings kept as they came.
/// </summary>
public class SecurityContactConfiguration
{
    [JsonProperty("securityContactEmails")]
    public string[] SecurityContactEmails { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken> OtherSettings { get; set; }
}
