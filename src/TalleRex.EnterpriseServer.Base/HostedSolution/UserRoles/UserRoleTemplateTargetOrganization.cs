namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// An organization a role template can be pushed to.
/// </summary>
public class UserRoleTemplateTargetOrganization
{
    public int OrgItemId { get; set; }
    public string Name { get; set; }
}
