/*
 * Filter states for shared folder assignment: all, selected or unselected.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;

public enum SelectedState
{
    All,
    Selected,
    Unselected
}
