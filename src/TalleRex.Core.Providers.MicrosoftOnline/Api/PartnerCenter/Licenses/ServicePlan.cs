using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Licenses;

/// <summary>
/// A service plan of a licence; CapabilityStatus is Assigned when it is in use.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class ServicePlan
{
    public string Id { get; set; }
    public string ServiceName { get; set; }
    public string DisplayName { get; set; }
    public string CapabilityStatus { get; set; }
    public string TargetType { get; set; }
}
