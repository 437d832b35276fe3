namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// One static-threshold condition of a metric alert (an entry of its "allOf" criteria): the
/// metric, how it is aggregated over the window, and the comparison with the threshold.
/// </summary>
public class MetricCriteria
{
    public string CriterionType { get; set; } = "StaticThresholdCriterion";
    public string Name { get; set; }
    public string MetricName { get; set; }
    public string MetricNamespace { get; set; }
    /// <summary>"GreaterThan", "LessThan", ...</summary>
    public string Operator { get; set; }
    public double Threshold { get; set; }
    /// <summary>"Average", "Maximum", "Minimum", "Total", "Count".</summary>
    public string TimeAggregation { get; set; }
}
