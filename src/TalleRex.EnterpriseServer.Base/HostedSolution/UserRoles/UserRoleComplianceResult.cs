namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// How a user complies with the user's roles: assigned roles, issues, warnings.
/// </summary>
public class UserRoleComplianceResult
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }
    public List<UserRoleReference> AssignedRoles { get; set; }
    public List<UserRoleIssue> Issues { get; set; }
    public List<string> Warnings { get; set; }
    public List<UserRoleDefinitionWarning> RoleWarnings { get; set; }
    public int IssueCount { get; set; }
    public int PendingCount { get; set; }
    public DateTime CheckedDate { get; set; }
    public bool IsReadOnlyTenant { get; set; }
}
