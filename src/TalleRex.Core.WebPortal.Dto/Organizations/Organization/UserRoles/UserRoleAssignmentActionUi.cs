/*
 * Assignment action: Assigned (0) or Removed (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleAssignmentActionUi
{
    Assigned,
    Removed,
}
