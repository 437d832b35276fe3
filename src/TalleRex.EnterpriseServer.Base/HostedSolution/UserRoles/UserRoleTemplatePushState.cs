namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// State of a background push of a role template to organizations.
/// </summary>
public enum UserRoleTemplatePushState
{
    Running,
    Completed,
    Failed
}
