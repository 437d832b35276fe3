using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Customers;

/// <summary>
/// The billing contact and address of a customer.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class CustomerBillingProfile
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Culture { get; set; }
    public string Language { get; set; }
    public string CompanyName { get; set; }
    public Address DefaultAddress { get; set; }
}
