namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// A time grain (ISO 8601 duration such as PT5M) at which a metric is available.
/// </summary>
public class MetricAvailabilityUi
{
    public string TimeGrain { get; set; }
}
