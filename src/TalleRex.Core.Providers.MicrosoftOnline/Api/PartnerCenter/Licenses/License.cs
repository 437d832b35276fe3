using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Licenses;

/// <summary>
/// A licence assigned to a customer user, with its service plans.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class License
{
    public ProductSku ProductSku { get; set; }
    public IEnumerable<ServicePlan> ServicePlans { get; set; } = [];
}
