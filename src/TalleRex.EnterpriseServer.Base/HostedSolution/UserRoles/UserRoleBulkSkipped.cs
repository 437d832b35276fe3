namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A user a bulk fix skips, and why.
/// </summary>
public class UserRoleBulkSkipped
{
    public int AccountId { get; set; }
    public string Reason { get; set; }
}
