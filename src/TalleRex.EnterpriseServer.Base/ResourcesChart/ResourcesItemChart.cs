namespace TalleRex.EnterpriseServer.Base.ResourcesChart;

/// <summary>
/// One slice of a resources chart: category, group and resource with its value, and the items it breaks into.
/// </summary>
public class ResourcesItemChart
{
    public string ResourceCategory { get; set; }
    public string ResourceGroup { get; set; }
    public string Resource { get; set; }
    public List<ResourcesItemChart> Items { get; set; } = new List<ResourcesItemChart>();
    public decimal Value { get; set; }
}
