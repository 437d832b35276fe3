using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Licenses;

/// <summary>
/// A SKU to assign, with the service plans to leave out.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class LicenseAssignment
{
    public string SkuId { get; set; }
    public IEnumerable<string> ExcludedPlans { get; set; }
}
