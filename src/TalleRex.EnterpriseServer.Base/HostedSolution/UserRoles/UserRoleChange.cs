namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// One change to a user's settings that assigning or removing a role makes; Key identifies it when applying.
/// </summary>
public class UserRoleChange
{
    public string Key { get; set; }
    public UserRoleSettingKind Kind { get; set; }
    public string Field { get; set; }
    public string Target { get; set; }
    public string DisplayName { get; set; }
    public UserRoleChangeAction Action { get; set; }
    public string Value { get; set; }
    public string Description { get; set; }
    public string Warning { get; set; }
    public bool CanApply { get; set; }
    public bool SelectedByDefault { get; set; }
}
