namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// How many negative-sentiment tickets one resource (technician) had.
/// </summary>
public sealed class ResourceSentimentSeriesUi
{
    public string ResourceId { get; set; } = string.Empty;
    public string ResourceName { get; set; } = string.Empty;
    public int NegativeSentimentCount { get; set; }
}
