namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// A SharePoint site offered for backup protection.
/// </summary>
public class M365BackupSiteUi
{
    public string SiteId { get; set; }
    public string DisplayName { get; set; }
    public string Url { get; set; }
}
