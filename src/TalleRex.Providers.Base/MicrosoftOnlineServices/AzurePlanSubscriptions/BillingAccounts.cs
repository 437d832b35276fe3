using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// One page of the partner's billing accounts (Microsoft.Billing); NextLink is null on the last page.
/// </summary>
public class BillingAccounts
{
    [JsonProperty("value")]
    public BillingAccount[] Value { get; set; }

    [JsonProperty("nextLink")]
    public string NextLink { get; set; }
}
