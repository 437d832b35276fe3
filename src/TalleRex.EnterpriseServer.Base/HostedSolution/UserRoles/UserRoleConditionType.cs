namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// What a user role matches users on.
/// </summary>
public enum UserRoleConditionType
{
    JobTitle,
    Department,
    Location
}
