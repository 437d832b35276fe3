namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// The time series of a metric for one dimension value (e.g. a storage tier).
/// </summary>
public class AzureMetricSeries
{
    public string DimensionValue { get; set; }
    public AzureMetricPoint[] Points { get; set; }
}
