using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.SelfServePolicies;

/// <summary>
/// Who gives a self-serve policy.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Grantor
{
    public string GrantorType { get; set; }
    public string TenantID { get; set; }
}
