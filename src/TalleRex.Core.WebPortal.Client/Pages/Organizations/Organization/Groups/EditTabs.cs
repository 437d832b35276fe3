namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;

/// <summary>
/// The tabs of the security group editor; a default group shows only Settings.
/// </summary>
public enum EditTabs
{
    Settings,
    MemberOf,
}
