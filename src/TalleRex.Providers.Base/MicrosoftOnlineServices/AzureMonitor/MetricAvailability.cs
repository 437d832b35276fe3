namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// A time grain (ISO 8601 duration such as PT5M) at which a metric is available.
/// </summary>
public class MetricAvailability
{
    public string TimeGrain { get; set; }
}
