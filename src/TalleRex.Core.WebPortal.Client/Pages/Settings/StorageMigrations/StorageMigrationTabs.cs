namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageMigrations;

/// <summary>
/// Tabs of the storage migrations page, in the order the page shows them.
/// </summary>
public enum StorageMigrationTabs
{
    CloudFolders,
    Archiving,
    Websites
}
