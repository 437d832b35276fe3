namespace TalleRex.EnterpriseServer.Base.ResourcesChart;

/// <summary>
/// One ring (layer) of a resources chart: values, slice colours, labels and titles paired by index;
/// ParentLabel names the slice of the layer above that this layer breaks down.
/// Lower-case data/backgroundColor follow the chart library's field names.
/// </summary>
public class ResourcesDatasetChart
{
    public decimal[] data { get; set; }
    public string[] backgroundColor { get; set; }
    public string[] Labels { get; set; }
    public string[] Titles { get; set; }
    public string ParentLabel { get; set; }
    public bool O365 { get; set; }
    public bool Yearly { get; set; }
    public bool Estimated { get; set; }
    public decimal TotalMonthBudget { get; set; }
    public decimal ConsumedMonthBudget { get; set; }
    public bool ConstantColors { get; set; }
    public bool HasAdvisorRecommendations { get; set; }
}
