namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// The changes (and kept settings and conflicts) that assigning or removing a role would make to a user.
/// </summary>
public class UserRoleChangePreview
{
    public int AccountId { get; set; }
    public int RoleId { get; set; }
    public string RoleName { get; set; }
    public bool IsAssign { get; set; }
    public bool IsReadOnlyTenant { get; set; }
    public List<UserRoleChange> Changes { get; set; }
    public List<UserRoleChange> Kept { get; set; }
    public List<UserRoleConflict> Conflicts { get; set; }
    public bool ForgetOnly { get; set; }
}
