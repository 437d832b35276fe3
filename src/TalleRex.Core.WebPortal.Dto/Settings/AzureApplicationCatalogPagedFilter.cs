/*
 * Extends TableSearchPagedFilter with application ids to exclude and a catalog-specific filter.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureApplicationCatalogPagedFilter : TableSearchPagedFilter
{
    public List<int> ExcludeApplicationIds { get; set; }

    public AzureAppCatalogFilterUi Filter { get; set; }
}
