using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.SelfServePolicies;

/// <summary>
/// A permission that a grantor gives to a self-serve entity (e.g. a customer's purchase of reserved instances).
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class SelfServePolicy
{
    public string Id { get; set; }
    public SelfServeEntity SelfServeEntity { get; set; }
    public Grantor Grantor { get; set; }
    public Permission[] Permissions { get; set; }
}
