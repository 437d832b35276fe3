using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Orders;

/// <summary>
/// One line of an order: the catalogue item (OfferId), quantity and term.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class OrderLineItem
{
    public string OfferId { get; set; }
    public string FriendlyName { get; set; }
    public int Quantity { get; set; }
    public string TermDuration { get; set; }
}
