namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

/// <summary>
/// All is zero, so all users are included by default.
/// </summary>
public enum IdentityProtectionIncludeUsersTypeUi
{
    All = 0,
    Selected = 1,
    // The names the Azure security mappers use.
    AllUsers = All,
    SelectedUsersGroups = Selected
}
