namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// One condition of a metric alert template. The metric is held as one "namespace|name" string
/// (the key of the metric picker); the server splits it into its two parts.
/// </summary>
public class MetricCriteriaUi
{
    public int Id { get; set; }
    public string MetricNameWithNamespace { get; set; }
    public MetricAlertOperatorUi Operator { get; set; }
    public string? Aggregation { get; set; }
    public double Threshold { get; set; }
}
