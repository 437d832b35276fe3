namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// A software OATH token.
/// </summary>
public class SoftwareOathAuthMethod : AuthMethod
{
    public string SecretKey { get; set; }
}
