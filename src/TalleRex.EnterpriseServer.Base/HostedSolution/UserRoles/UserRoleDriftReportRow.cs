namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// One issue of one user in the drift report of an organization's roles.
/// </summary>
public class UserRoleDriftReportRow
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string UserRoles { get; set; }
    public UserRoleSettingKind? IssueKind { get; set; }
    public string IssueDescription { get; set; }
    public bool CanFix { get; set; }
    public string CannotFixReason { get; set; }
    public bool IsConflict { get; set; }
    public bool IsPending { get; set; }
    public DateTime CheckedDate { get; set; }
    public string Status { get; set; }
}
