namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// One condition of a metric alert template as stored: the metric (namespace and name apart),
/// how it is aggregated, and the comparison with the threshold.
/// </summary>
public class MetricCriteriaObject
{
    public int Id { get; set; }
    public string MetricName { get; set; }
    public string MetricNameSpace { get; set; }
    /// <summary>"GreaterThan", "LessThan", ...</summary>
    public string Operator { get; set; }
    /// <summary>"Average", "Maximum", "Minimum", "Total", "Count".</summary>
    public string Aggregation { get; set; }
    public double Threshold { get; set; }
}
