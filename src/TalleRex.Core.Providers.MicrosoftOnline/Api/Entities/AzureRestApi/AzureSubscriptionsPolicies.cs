/*
 * Carries the "subscriptionPolicies" object of a subscription as three plain strings, none of
 * which is parsed or checked here.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class AzureSubscriptionsPolicies
{
    [JsonProperty("locationPlacementId")] public string LocationPlacementId { get; set; }

    [JsonProperty("quotaId")] public string QuotaId { get; set; }

    [JsonProperty("spendingLimit")] public string SpendingLimit { get; set; }
}
