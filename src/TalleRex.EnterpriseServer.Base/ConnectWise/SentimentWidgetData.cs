namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>The ticket sentiment of a span: the scores, per day, per customer and per resource.</summary>
public class SentimentWidgetData
{
	public Dictionary<string, double> DailyAverageScores { get; set; } = new();
	public double PositiveScore { get; set; }
	public double NegativeScore { get; set; }
	public double NeutralScore { get; set; }
	public List<CustomerSentimentSeries> TopCustomers { get; set; } = new();
	public List<CustomerSentimentSeries> LowestCustomers { get; set; } = new();
	public List<ResourceSentimentSeries> NegativePerResource { get; set; } = new();
	public List<DailySentimentCount> DailySentimentCounts { get; set; } = new();
	public List<TopContributorSentiment> TopPositiveContributors { get; set; } = new();
	public List<TopContributorSentiment> TopNegativeContributors { get; set; } = new();
}
