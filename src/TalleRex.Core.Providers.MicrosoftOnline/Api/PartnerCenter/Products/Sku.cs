using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Products;

/// <summary>
/// A SKU of a catalogue product.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Sku
{
    public string Id { get; set; }
    public string Title { get; set; }
}
