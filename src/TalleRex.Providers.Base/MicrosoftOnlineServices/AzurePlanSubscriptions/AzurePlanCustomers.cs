using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// One page of the customers with an Azure plan under a billing account; NextLink is null on the last page.
/// </summary>
public class AzurePlanCustomers
{
    [JsonProperty("value")]
    public AzurePlanCustomer[] Value { get; set; }

    [JsonProperty("nextLink")]
    public string NextLink { get; set; }
}
