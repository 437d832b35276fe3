namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// What a user role change does to a setting.
/// </summary>
public enum UserRoleChangeAction
{
    Add,
    Remove,
    Set
}
