using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Offers;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Orders;

/// <summary>
/// An order of a customer: its line items and billing cycle; Status is e.g. pending or cancelled.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Order
{
    public string Id { get; set; }
    public string ReferenceCustomerId { get; set; }
    public List<OrderLineItem> LineItems { get; set; } = [];
    public BillingCycleType BillingCycle { get; set; }
    public string Status { get; set; }
}
