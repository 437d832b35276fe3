namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.PersonalFolders.Components;

/// <summary>
/// Written from its callers: the bulk actions offered for selected personal folders.
/// </summary>
public enum PersonalFolderAction
{
    None,
    SetDriveMap,
    MakeShared,
    Delete,
    FixPermissions,
}
