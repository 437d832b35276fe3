namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// An organization holding a copy of a role template, and the state of the copy.
/// </summary>
public class UserRoleTemplateOrganization
{
    public int OrgItemId { get; set; }
    public string OrganizationName { get; set; }
    public int UserRoleId { get; set; }
    public string UserRoleName { get; set; }
    public DateTime? TemplateAppliedDate { get; set; }
    public UserRoleTemplateCopyState State { get; set; }
    public bool HasLocalChanges { get; set; }
    public int AssignedUsersCount { get; set; }
    public int UsersWithIssuesCount { get; set; }
    public int OrganizationId { get; set; }
}
