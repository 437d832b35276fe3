namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A role template resolved for an organization, with the settings left out because the organization lacks them.
/// </summary>
public class UserRoleTemplateResolveResult
{
    public UserRoleDefinition Role { get; set; }
    public List<string> LeftOut { get; set; }
}
