namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// The changes applied, failed and skipped for a user, and the user's compliance after them.
/// </summary>
public class UserRoleApplyResult
{
    public List<string> Applied { get; set; }
    public List<string> Failed { get; set; }
    public List<string> Skipped { get; set; }
    public UserRoleComplianceResult Compliance { get; set; }
}
