namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A setting that two or more roles give different values, with each role's value.
/// </summary>
public class UserRoleConflict
{
    public UserRoleSettingKind Kind { get; set; }
    public string Field { get; set; }
    public string Key { get; set; }
    public string DisplayName { get; set; }
    public List<UserRoleConflictValue> Values { get; set; }
}
