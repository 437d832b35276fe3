using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Users;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Customers;

/// <summary>
/// A customer of the partner: its tenant, company and billing profiles and its relationship to the partner.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Customer
{
    public string Id { get; set; }
    public CustomerCompanyProfile CompanyProfile { get; set; }
    public CustomerBillingProfile BillingProfile { get; set; }
    public CustomerPartnerRelationship RelationshipToPartner { get; set; }
    public bool? AllowDelegatedAccess { get; set; }
    public bool? EnableGDAPByDefault { get; set; }
    public UserCredentials UserCredentials { get; set; }
}
