namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// A Microsoft Authenticator app registration.
/// </summary>
public class MicrosoftAuthenticatorAuthMethod : AuthMethod
{
    public string DisplayName { get; set; }
    public string DeviceTag { get; set; }
    public string PhoneAppVersion { get; set; }
}
