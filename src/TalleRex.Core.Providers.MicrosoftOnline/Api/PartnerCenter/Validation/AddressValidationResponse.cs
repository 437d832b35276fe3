using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Validation;

/// <summary>
/// The answer of the address validation: Status (e.g. Verified) and why it was not verified.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class AddressValidationResponse
{
    public string Status { get; set; }
    public string ValidationMessage { get; set; }
}
