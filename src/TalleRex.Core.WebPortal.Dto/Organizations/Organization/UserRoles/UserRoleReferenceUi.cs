/*
 * Names one role by id and flags whether it is manual-only.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

public class UserRoleReferenceUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsManualOnly { get; set; }
}
