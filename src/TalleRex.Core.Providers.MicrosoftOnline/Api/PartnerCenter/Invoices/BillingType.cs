using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Invoices;

/// <summary>
/// How a subscription is billed: per licence or per usage.
/// </summary>
[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
public enum BillingType
{
    License,
    Usage
}
