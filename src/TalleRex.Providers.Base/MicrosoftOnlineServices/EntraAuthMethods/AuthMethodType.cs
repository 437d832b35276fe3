namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// Kind of a user's sign-in method; the order follows the portal's AuthMethodTypeUi (Whfb = Windows Hello for Business).
/// </summary>
public enum AuthMethodType
{
    Phone,
    Email,
    TemporaryAccessPass,
    MicrosoftAuthenticator,
    Fido2,
    SoftwareOath,
    Whfb
}
