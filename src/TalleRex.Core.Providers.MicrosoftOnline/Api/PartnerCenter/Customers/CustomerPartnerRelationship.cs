using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Customers;

/// <summary>
/// How a customer is tied to the partner; None once the partner relationship has ended.
/// </summary>
[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
public enum CustomerPartnerRelationship
{
    Undefined,
    None,
    Reseller
}
