namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// The fixes a bulk fix would apply, grouped, and the users it skips.
/// </summary>
public class UserRoleBulkFixPreview
{
    public int UsersChecked { get; set; }
    public List<UserRoleBulkFixGroup> Groups { get; set; }
    public List<UserRoleBulkSkipped> Skipped { get; set; }
}
