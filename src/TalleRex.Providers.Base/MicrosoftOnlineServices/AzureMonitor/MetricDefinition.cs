namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// A metric a resource emits (Microsoft.Insights/metricDefinitions): its name, namespace, unit and
/// the aggregations a metric alert may use on it.
/// </summary>
public class MetricDefinition
{
    public string Id { get; set; }
    public string ResourceId { get; set; }
    public string Namespace { get; set; }
    public LocalizableString Name { get; set; }
    public string Category { get; set; }
    public string Unit { get; set; }
    public string PrimaryAggregationType { get; set; }
    public string[] SupportedAggregationTypes { get; set; }
    public bool IsDimensionRequired { get; set; }
    public MetricAvailability[] MetricAvailabilities { get; set; }
}
