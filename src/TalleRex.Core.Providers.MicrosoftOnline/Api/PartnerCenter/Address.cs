using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter;

/// <summary>
/// A postal address with its contact person, as the partner API sends and validates it.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Address
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string AddressLine1 { get; set; }
    public string AddressLine2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
    public string PhoneNumber { get; set; }
}
