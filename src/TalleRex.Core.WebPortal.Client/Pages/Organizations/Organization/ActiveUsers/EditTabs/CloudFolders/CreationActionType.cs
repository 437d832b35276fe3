namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.CloudFolders;

/// <summary>
/// What the user's cloud folders tab does on save: nothing, create a new folder, or link an existing one.
/// </summary>
public enum CreationActionType
{
    NoChange,
    CreateNew,
    UseExisting
}
