/*
 * Sources of a user role assignment, numbered 0 to 9 by position, so inserting a member renumbers
 * every member after it.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleAssignmentSourceUi
{
    Legacy,
    Manual,
    BulkAssign,
    CreateWizard,
    AutoMatch,
    Telrivan,
    TemplatePush,
    RecordOnly,
    UserDeleted,
    Unknown,
}
