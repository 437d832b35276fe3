namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A setting where a user differs from what the user's roles give; Key identifies it when fixing.
/// </summary>
public class UserRoleIssue
{
    public string Key { get; set; }
    public UserRoleSettingKind Kind { get; set; }
    public string Field { get; set; }
    public string Target { get; set; }
    public string DisplayName { get; set; }
    public string[] RoleNames { get; set; }
    public string ExpectedValue { get; set; }
    public string ActualValue { get; set; }
    public bool IsConflict { get; set; }
    public bool CanFix { get; set; }
    public string CannotFixReason { get; set; }
    public string Description { get; set; }
    public bool IsPending { get; set; }
}
