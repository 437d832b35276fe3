namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// What applying a role template did (or would do) to one organization.
/// </summary>
public class UserRoleTemplateOrgResult
{
    public int OrgItemId { get; set; }
    public string OrganizationName { get; set; }
    public UserRoleTemplateApplyOutcome Outcome { get; set; }
    public List<string> Messages { get; set; }
    public List<string> Changes { get; set; }
    public int? UserRoleId { get; set; }
    public bool HasLocalChanges { get; set; }
}
