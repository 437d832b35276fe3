namespace TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;

/// <summary>
/// Claims written into an issued credential; empty ones are left out. PhotoBase64Url is the
/// holder's photo, the source Face Check compares against.
/// </summary>
public class VerifiedIdClaims
{
    public string GivenName { get; set; }
    public string FamilyName { get; set; }
    public string DisplayName { get; set; }
    public string PhotoBase64Url { get; set; }
}
