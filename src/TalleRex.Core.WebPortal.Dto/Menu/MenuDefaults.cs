/*
 * Optional default user, package and organization ids for the menu.
 */
namespace TalleRex.Core.WebPortal.Dto.Menu;

public class MenuDefaults
{
    public int? UserId { get; set; }

    public int? PackageId { get; set; }

    public int? OrgId { get; set; }
}
