namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

/// <summary>
/// The members of the providers' AuthPhoneType, which the server's mappers convert to and from by name.
/// </summary>
public enum AuthPhoneTypeUi
{
    Mobile,
    Alternate,
    Office
}
