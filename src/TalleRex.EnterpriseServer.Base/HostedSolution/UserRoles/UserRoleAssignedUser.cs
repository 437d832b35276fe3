namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A user a role is assigned to, with the assignment and the user's last compliance check.
/// </summary>
public class UserRoleAssignedUser
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public bool IsDeleted { get; set; }
    public DateTime? AssignedDate { get; set; }
    public string AssignedBy { get; set; }
    public int? AssignedByUserId { get; set; }
    public string Source { get; set; }
    public string SourceDetail { get; set; }
    public int IssueCount { get; set; }
    public int WarningCount { get; set; }
    public DateTime? CheckedDate { get; set; }
    public string Status { get; set; }
}
