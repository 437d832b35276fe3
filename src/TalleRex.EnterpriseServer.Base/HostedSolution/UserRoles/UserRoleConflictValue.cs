namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// The value one role gives to a setting that roles disagree on.
/// </summary>
public class UserRoleConflictValue
{
    public int RoleId { get; set; }
    public string RoleName { get; set; }
    public string Value { get; set; }
}
