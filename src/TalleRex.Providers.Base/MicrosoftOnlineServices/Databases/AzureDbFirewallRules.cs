using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;

/// <summary>
/// One page of AzureDbFirewallRuleItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureDbFirewallRules
{
    [JsonProperty("value")] public AzureDbFirewallRuleItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
