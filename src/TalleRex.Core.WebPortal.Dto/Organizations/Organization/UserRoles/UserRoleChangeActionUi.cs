/*
 * Role change actions: Add (0), Remove (1) and Set (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleChangeActionUi
{
    Add,
    Remove,
    Set,
}
