namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// A SharePoint Online document library as a user's mapped drive: its URL (the site URL joined with
/// the library's folder) and whether the user holds any permission level on it.
/// </summary>
public class ListUserMappedDrive
{
    public bool HasAccess { get; set; }
    public string Url { get; set; }
}
