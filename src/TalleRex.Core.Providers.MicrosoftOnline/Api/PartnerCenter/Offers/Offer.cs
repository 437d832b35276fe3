using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Offers;

/// <summary>
/// An offer of the partner's catalogue.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Offer
{
    public string Id { get; set; }
    public string Name { get; set; }
    public bool IsAddOn { get; set; }
    public Uri Uri { get; set; }
    public string UnitType { get; set; }
    public IEnumerable<string> PrerequisiteOffers { get; set; } = [];
    public Product Product { get; set; }
}
