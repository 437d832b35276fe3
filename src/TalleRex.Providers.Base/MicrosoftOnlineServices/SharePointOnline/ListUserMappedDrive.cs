namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// A SharePoint library as a user would map it as a drive: whether the user holds any permission
/// level on it, and the library's URL (site URL plus the library path of its default view).
/// </summary>
public class ListUserMappedDrive
{
    public bool HasAccess { get; set; }
    public string Url { get; set; }
}
