namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A problem with a role's own definition (e.g. a license that is not available).
/// </summary>
public class UserRoleDefinitionWarning
{
    public int RoleId { get; set; }
    public string RoleName { get; set; }
    public UserRoleSettingKind Kind { get; set; }
    public string Target { get; set; }
    public string DisplayName { get; set; }
    public string Message { get; set; }
}
