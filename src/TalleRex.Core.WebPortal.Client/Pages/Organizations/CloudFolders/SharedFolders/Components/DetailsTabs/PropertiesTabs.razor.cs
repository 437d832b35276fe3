/*
 * Detail tabs of a shared folder: General (0) and Permissions (1).
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components.DetailsTabs;

public enum Tabs
{
    General, Permissions
}
