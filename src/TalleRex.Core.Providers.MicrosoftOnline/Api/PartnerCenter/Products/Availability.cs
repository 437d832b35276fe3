using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Products;

/// <summary>
/// Where and how a SKU can be bought; CatalogItemId is what an order line names.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Availability
{
    public string ProductId { get; set; }
    public string SkuId { get; set; }
    public string CatalogItemId { get; set; }
    public Product Product { get; set; }
}
