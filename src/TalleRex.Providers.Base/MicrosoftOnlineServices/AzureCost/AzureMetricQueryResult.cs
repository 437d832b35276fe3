namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// The answer of an Azure Monitor metrics query: one series per dimension value.
/// </summary>
public class AzureMetricQueryResult
{
    public AzureMetricSeries[] Series { get; set; }
}
