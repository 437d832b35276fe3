/*
 * Menu entry that nests child entries through Items, forming a tree; HomeIcon defaults to Show and
 * Items to an empty list, so a leaf has zero children.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Menu;

public class MenuItem
{
    public string? Id { get; set; }
    public MenuItemKey? Key { get; set; }
    public IconUi? Icon { get; set; }
    public string? Title { get; set; }
    public string? Url { get; set; }

    public HomeIconType HomeIcon { get; set; } = HomeIconType.Show;

    public List<MenuItem> Items { get; set; } = [];
}
