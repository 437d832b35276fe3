namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// A FIDO2 security key.
/// </summary>
public class Fido2AuthMethod : AuthMethod
{
    public string DisplayName { get; set; }
    public string Model { get; set; }
}
