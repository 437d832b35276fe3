namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>How many positive and negative tickets one customer contributed.</summary>
public class TopContributorSentiment
{
	public string CustomerId { get; set; }
	public string CustomerName { get; set; }
	public int PositiveSentimentCount { get; set; }
	public int NegativeSentimentCount { get; set; }
}
