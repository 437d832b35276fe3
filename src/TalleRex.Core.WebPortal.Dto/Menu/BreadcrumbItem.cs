/*
 * One breadcrumb with a title, a link and an optional icon.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Menu;

public class BreadcrumbItem
{
    public string? Title { get; set; }

    public string? Url { get; set; }

    public IconUi? Icon { get; set; }
}
