namespace TalleRex.EnterpriseServer.Base.ResourcesChart;

/// <summary>
/// The space used by an organization's cloud folders as a resources chart.
/// </summary>
public class CloudFoldersResourcesDataChart : ResourcesDataChartBase
{
    public decimal UsedSpaceGb { get; set; }
}
