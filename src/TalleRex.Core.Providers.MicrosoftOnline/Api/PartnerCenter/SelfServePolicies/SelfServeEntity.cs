using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.SelfServePolicies;

/// <summary>
/// Who a self-serve policy is for.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class SelfServeEntity
{
    public string SelfServeEntityType { get; set; }
    public string TenantID { get; set; }
}
