namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

/// <summary>
/// The kinds of Microsoft 365 settings a user role holds; a role can hold several at once.
/// </summary>
[Flags]
public enum UserRoleMicrosoft365Category
{
    None = 0,
    Licenses = 1,
    ExchangeOnline = 2,
    Microsoft365Groups = 4,
    SharePoint = 8
}
