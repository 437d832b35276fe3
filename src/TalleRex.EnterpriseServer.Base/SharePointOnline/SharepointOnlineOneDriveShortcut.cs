namespace TalleRex.EnterpriseServer.Base.SharePointOnline;

/// <summary>
/// A OneDrive shortcut to a SharePoint Online library that an organization's users get, with its sync state.
/// </summary>
public class SharepointOnlineOneDriveShortcut
{
    public int SiteId { get; set; }
    public string SiteUrl { get; set; }
    public Guid ListId { get; set; }
    public string ListName { get; set; }
    public string? Name { get; set; }
    public int SyncErrorCount { get; set; }
    public int SyncWarningCount { get; set; }
    public DateTime? LastSyncDate { get; set; }
}
