using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// A billing account resource (Microsoft.Billing/billingAccounts) as Azure returns it.
/// </summary>
public class BillingAccount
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
