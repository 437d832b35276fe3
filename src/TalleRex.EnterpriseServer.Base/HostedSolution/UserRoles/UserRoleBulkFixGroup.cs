namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// One fix that a bulk fix would apply, with the users it applies to.
/// </summary>
public class UserRoleBulkFixGroup
{
    public UserRoleSettingKind Kind { get; set; }
    public string Description { get; set; }
    public string Target { get; set; }
    public string DisplayName { get; set; }
    public int UserCount { get; set; }
    public List<int> AccountIds { get; set; }
    public bool CanApply { get; set; }
    public string Warning { get; set; }
}
