namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A role that matches a user and the conditions it matched on.
/// </summary>
public class UserRoleMatchExplanation
{
    public int UserRoleId { get; set; }
    public string UserRoleName { get; set; }
    public List<UserRoleMatchCondition> MatchedOn { get; set; }
}
