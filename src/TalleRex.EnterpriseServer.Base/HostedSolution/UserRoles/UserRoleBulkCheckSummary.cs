namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// Outcome of checking many users against their roles.
/// </summary>
public class UserRoleBulkCheckSummary
{
    public int Checked { get; set; }
    public int Drifted { get; set; }
    public int Unverified { get; set; }
    public int Failed { get; set; }
    public List<UserRoleBulkCheckUser> Users { get; set; }
}
