namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;

/// <summary>
/// Bulk actions of SecurityGroupsActions; None is the unselected state and is not offered.
/// </summary>
public enum ActionTypes
{
    None,
    SetLocation,
    SyncGroup,
    UnsyncGroup
}
