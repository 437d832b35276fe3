using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.SelfServePolicies;

/// <summary>
/// An action allowed on a resource.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Permission
{
    public string Action { get; set; }
    public string Resource { get; set; }
}
