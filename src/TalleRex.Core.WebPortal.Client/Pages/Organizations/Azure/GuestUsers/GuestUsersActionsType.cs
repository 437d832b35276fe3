namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;

/// <summary>
/// Bulk actions on the selected guest users (GuestUsersActions); None means no action chosen.
/// </summary>
public enum GuestUsersActionsType
{
    None,
    Delete,
    Disable,
    Enable
}
