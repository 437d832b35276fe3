/*
 * Breadcrumb bar data: the trail, optional package and organization selector entries, and whether
 * the selected user differs from the authorized one.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Menu;

public class BreadcrumbModel
{
    public BreadcrumbItem[] Breadcrumbs { get; set; } = [];

    public List<DropDownItem>? PackageOrgSelectorItems { get; set; }

    public bool IsSelectedUserDifferentFromAuthorized { get; set; }
}
