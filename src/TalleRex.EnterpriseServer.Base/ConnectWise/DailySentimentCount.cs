namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>How many tickets of one day were positive, neutral and negative.</summary>
public class DailySentimentCount
{
	public string Date { get; set; }
	public int PositiveCount { get; set; }
	public int NeutralCount { get; set; }
	public int NegativeCount { get; set; }
}
