namespace TalleRex.EnterpriseServer.Base.ResourcesChart;

/// <summary>
/// The space used by an organization's cloud folders as a resources chart.
/// </summary>
public class CloudFoldersResourcesDataChart : ResourcesDataChartBase
{
    public decimal UsedSpaceGb { get; set; }

    /// <summary>
    /// Every layer of the chart (see GetDatasets).
    /// </summary>
    public List<ResourcesDatasetChart> DatasetsForChart => GetDatasets(true).ToList();

    /// <summary>
    /// Index into DatasetsForChart of the layer shown.
    /// </summary>
    public int ActiveDataset { get; set; }
}
