namespace TalleRex.EnterpriseServer.Base.ResourcesChart;

/// <summary>
/// What every resources chart holds: the dimension it is drawn by and its items.
/// </summary>
public class ResourcesDataChartBase
{
    public string Dimension { get; set; }
    public List<ResourcesItemChart> Items { get; set; }
}
