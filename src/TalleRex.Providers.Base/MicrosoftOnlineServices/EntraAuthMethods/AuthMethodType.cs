namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// The kind of an Entra ID authentication method; it tells which subtype SerializedObject holds.
/// Whfb is Windows Hello for Business.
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
