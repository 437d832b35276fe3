namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// An Azure Monitor metric of a resource type, picked as "NameSpace|Name"; its availabilities give
/// the aggregation periods (time grains) offered for it.
/// </summary>
public class MetricDefinitionUi
{
    public string NameSpace { get; set; }
    public string Name { get; set; }
    public string LocalizedName { get; set; }
    public string Unit { get; set; }
    public string PrimaryAggregationType { get; set; }
    public string[] SupportedAggregationTypes { get; set; } = [];
    public MetricAvailabilityUi[] MetricAvailabilities { get; set; } = [];
}
