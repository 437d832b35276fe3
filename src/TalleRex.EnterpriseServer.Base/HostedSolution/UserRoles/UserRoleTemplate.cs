namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A role template of a reseller with its owner and the number of organizations using it.
/// </summary>
public class UserRoleTemplate
{
    public UserRoleDefinition Role { get; set; }
    public int OwnerUserId { get; set; }
    public string OwnerUsername { get; set; }
    public bool IsEditable { get; set; }
    public int OrganizationsCount { get; set; }
}
