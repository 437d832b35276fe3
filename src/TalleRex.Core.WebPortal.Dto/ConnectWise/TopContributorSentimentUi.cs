namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// How many positive and negative tickets one customer contributed.
/// </summary>
public sealed class TopContributorSentimentUi
{
    public string CustomerId { get; set; } = string.Empty;
    public string CustomerName { get; set; } = string.Empty;
    public int PositiveSentimentCount { get; set; }
    public int NegativeSentimentCount { get; set; }
}
