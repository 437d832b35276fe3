/*
 * Menu with optional user, package and organization ids and top-level items, empty by default.
 */
namespace TalleRex.Core.WebPortal.Dto.Menu;

public class MenuModel
{
    public int? UserId { get; set; }

    public int? PackageId { get; set; }

    public int? OrgId { get; set; }

    public MenuItem[] Items { get; set; } = [];
}
