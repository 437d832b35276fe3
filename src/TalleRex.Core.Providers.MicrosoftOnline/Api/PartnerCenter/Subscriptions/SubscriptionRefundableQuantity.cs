using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;

/// <summary>
/// The seats of a subscription that can still be returned for a refund, by deadline.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class SubscriptionRefundableQuantity
{
    public IEnumerable<RefundableQuantityDetail> Details { get; set; } = [];
}
