/*
 * One folder permission entry that can stand for a group or a user, with a nullable id for each
 * and an optional access level.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

//see ESFolderPermission class
public class PermissionUi
{
    public int? GroupAccountId { get; set; }

    public string? DisplayName { get; set; }
    public string? UserPrincipalName { get; set; }
    public int? UserAccountId { get; set; }
    public string? Account { get; set; }
    public FolderPermissionType? Access { get; set; }
    public bool IsGroup { get; set; }
    public bool IsAccountDeleted { get; set; }
}
