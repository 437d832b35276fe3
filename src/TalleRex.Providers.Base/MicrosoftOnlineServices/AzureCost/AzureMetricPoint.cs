namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// One sample of a metric series; Value is null for an interval without data.
/// </summary>
public class AzureMetricPoint
{
    public DateTime TimeStamp { get; set; }
    public double? Value { get; set; }
}
