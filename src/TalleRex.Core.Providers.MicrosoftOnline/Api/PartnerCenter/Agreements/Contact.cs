using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Agreements;

/// <summary>
/// The customer's person who accepted an agreement.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Contact
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
}
