namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// Whether an organization's copy of a role template still matches it.
/// </summary>
public enum UserRoleTemplateCopyState
{
    Matches,
    Changed,
    Unknown
}
