namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>The daily sentiment scores of one customer.</summary>
public class CustomerSentimentSeries
{
	public string CustomerId { get; set; }
	public string CustomerName { get; set; }
	public Dictionary<string, double> DailyScores { get; set; } = new();
}
