using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Partners;

/// <summary>
/// The partner's own billing profile: company, address and currency.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class BillingProfile
{
    public string CompanyName { get; set; }
    public string BillingCurrency { get; set; }
    public Address Address { get; set; }
}
