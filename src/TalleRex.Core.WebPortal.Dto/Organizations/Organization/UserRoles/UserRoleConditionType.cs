/*
 * User role condition kinds, numbered 0 to 4 by position.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleConditionType
{
    JobTitle,
    Department,
    Location,
    UserPropertyValue,
    OrgItemIdDynamic,
}
