using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Offers;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;

/// <summary>
/// The product, SKU, availability and term a subscription renews to.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class ProductTerm
{
    public string ProductId { get; set; }
    public string SkuId { get; set; }
    public string AvailabilityId { get; set; }
    public BillingCycleType BillingCycle { get; set; }
    public string TermDuration { get; set; }
}
