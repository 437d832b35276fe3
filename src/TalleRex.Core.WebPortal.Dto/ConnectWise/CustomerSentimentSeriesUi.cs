namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// The daily sentiment scores of one customer, keyed by the day string (twin of the Enterprise Server's
/// CustomerSentimentSeries).
/// </summary>
public sealed class CustomerSentimentSeriesUi
{
    public string CustomerId { get; set; } = string.Empty;
    public string CustomerName { get; set; } = string.Empty;
    public Dictionary<string, double> DailyScores { get; set; } = new();
}
