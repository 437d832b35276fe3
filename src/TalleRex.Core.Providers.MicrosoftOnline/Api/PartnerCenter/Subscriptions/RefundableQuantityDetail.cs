using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;

/// <summary>
/// A number of seats refundable until a time.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class RefundableQuantityDetail
{
    public int Quantity { get; set; }
    public DateTime AllowedUntilDateTime { get; set; }
}
