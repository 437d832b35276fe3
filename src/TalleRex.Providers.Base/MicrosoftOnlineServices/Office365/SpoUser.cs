namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A SharePoint Online user (company administrator or site owner).
/// </summary>
public class SpoUser
{
    public string DisplayName { get; set; }
    public string LoginName { get; set; }
}
