using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Users;

/// <summary>
/// The sign-in of a new customer's first admin; the password is only in the create answer.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class UserCredentials
{
    public string Password { get; set; }
}
