using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Licenses;

/// <summary>
/// A change of a user's licences: SKUs to assign and SKU ids to remove.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class LicenseUpdate
{
    public List<LicenseAssignment> LicensesToAssign { get; set; }
    public List<string> LicensesToRemove { get; set; }
}
