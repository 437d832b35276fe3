using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// A customer resource of a billing account (Microsoft.Billing/billingAccounts/customers) as Azure returns it.
/// </summary>
public class AzurePlanCustomer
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
