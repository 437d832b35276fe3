namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

/// <summary>
/// A OneDrive shortcut to a site library, with its sync state: error and warning counts from the
/// last sync, LastSyncDate null when never checked.
/// </summary>
public class SharepointOnlineOneDriveShortcutUi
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
