namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// The roles merged into one definition, with the settings they conflict on and the folder permissions.
/// </summary>
public class UserRoleMergeResult
{
    public int[] RoleIds { get; set; }
    public UserRoleDefinition Merged { get; set; }
    public List<UserRoleConflict> Conflicts { get; set; }
    public List<UserRoleFolderPermission> SharedFolderPermissions { get; set; }
}
