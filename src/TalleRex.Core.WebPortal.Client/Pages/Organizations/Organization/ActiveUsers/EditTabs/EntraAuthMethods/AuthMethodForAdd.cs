namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

/// <summary>
/// Authentication methods that can be added to a user from the Entra auth methods tab.
/// </summary>
public enum AuthMethodForAdd
{
    Phone,
    Email,
    TemporaryAccessPass
}
