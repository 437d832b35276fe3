namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// One assignment or removal of a role for a user.
/// </summary>
public class UserRoleAssignmentHistoryEntry
{
    public int Id { get; set; }
    public int AccountId { get; set; }
    public string AccountDisplayName { get; set; }
    public int UserRoleId { get; set; }
    public string UserRoleName { get; set; }
    public string Action { get; set; }
    public string Source { get; set; }
    public string SourceDetail { get; set; }
    public int? ByUserId { get; set; }
    public string ByName { get; set; }
    public DateTime Date { get; set; }
}
