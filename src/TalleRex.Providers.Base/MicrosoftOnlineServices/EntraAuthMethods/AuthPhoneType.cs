namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// Kind of a phone sign-in method; Graph's AlternateMobile is Alternate, anything else but Mobile is Office.
/// </summary>
public enum AuthPhoneType
{
    Mobile,
    Alternate,
    Office
}
