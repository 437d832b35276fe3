using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Customers;

/// <summary>
/// The company of a customer: its tenant id and default domain.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class CustomerCompanyProfile
{
    public string TenantId { get; set; }
    public string Domain { get; set; }
    public string CompanyName { get; set; }
}
