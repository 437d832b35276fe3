using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Usage;

/// <summary>
/// The usage budget of a customer; Amount is null when none is set.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class SpendingBudget
{
    public decimal? Amount { get; set; }
}
