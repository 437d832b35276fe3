namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// An Azure role held by a user. Locked marks the assignment of the account the panel itself signs in with.
/// </summary>
public class AzureUserRoleAssignment
{
    public string RoleName { get; set; }
    public string UserPrincipalName { get; set; }
    public string UserDisplayName { get; set; }
    public bool Locked { get; set; }
    public string UserId { get; set; }
    public string RoleId { get; set; }
    public string[] ErrorMessages { get; set; }
    public string Exception { get; set; }
}
