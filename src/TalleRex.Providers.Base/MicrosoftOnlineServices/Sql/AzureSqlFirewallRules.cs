using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// One page of AzureSqlFirewallRuleItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureSqlFirewallRules
{
    [JsonProperty("value")] public AzureSqlFirewallRuleItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
