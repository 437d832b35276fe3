using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;

/// <summary>
/// What the subscription renews to at the end of its term.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class ScheduledNextTermInstructions
{
    public ProductTerm Product { get; set; }
    public int Quantity { get; set; }
}
