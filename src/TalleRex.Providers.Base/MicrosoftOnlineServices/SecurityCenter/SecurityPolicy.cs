using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;

/// <summary>
/// A subscription's Security Center policy resource (microsoft.Security/policies), read and written back whole:
/// its properties are typed where the portal reads them, and every other setting rides along in their extension data.
/// </summary>
public class SecurityPolicy : AzureArmResource
{
    [JsonProperty("properties")]
    public new SecurityPolicyProperties Properties { get; set; }
}
