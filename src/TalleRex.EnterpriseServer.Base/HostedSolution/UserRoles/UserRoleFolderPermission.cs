namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// The permission a merged set of roles gives on a shared folder.
/// </summary>
public class UserRoleFolderPermission
{
    public string Folder { get; set; }
    public string Permission { get; set; }
}
