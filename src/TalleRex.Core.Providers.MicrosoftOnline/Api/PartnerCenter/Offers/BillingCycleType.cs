using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Offers;

/// <summary>
/// How often an order or subscription is billed.
/// </summary>
[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
public enum BillingCycleType
{
    None,
    Monthly,
    Annual,
    OneTime
}
