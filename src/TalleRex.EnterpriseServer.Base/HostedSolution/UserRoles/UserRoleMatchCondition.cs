namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A condition of a role that a user's job title, department or location matched.
/// </summary>
public class UserRoleMatchCondition
{
    public UserRoleConditionType ConditionType { get; set; }
    public string Value { get; set; }
    public string DisplayValue { get; set; }
}
