namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// The kind of a phone authentication method; Graph's other phone types read as Office.
/// </summary>
public enum AuthPhoneType
{
    Mobile,
    Alternate,
    Office
}
