namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A role assigned to a user: when, by whom and from what source.
/// </summary>
public class UserRoleAssignmentInfo
{
    public int UserRoleId { get; set; }
    public string UserRoleName { get; set; }
    public DateTime? AssignedDate { get; set; }
    public string AssignedBy { get; set; }
    public int? AssignedByUserId { get; set; }
    public string Source { get; set; }
    public string SourceDetail { get; set; }
}
