/*
 * Chart payload for cloud folder resources: a dimension label, an item list, background colours
 * and the used space in gigabytes.
 */
using TalleRex.Core.WebPortal.Dto.Azure;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class CloudFoldersResourcesDataChartUi
{
    public string? Dimension { get; set; }

    public List<ResourcesItemChartUi>? Items { get; set; }

    public string[]? BackgroundColor { get; set; }
    public decimal UsedSpaceGb { get; set; }
}
