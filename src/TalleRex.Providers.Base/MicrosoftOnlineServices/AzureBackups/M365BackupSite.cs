namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A SharePoint site offered for backup protection.
/// </summary>
public class M365BackupSite
{
    public string SiteId { get; set; }
    public string DisplayName { get; set; }
    public string Url { get; set; }
}
