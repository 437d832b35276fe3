namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>The SmileBack customer satisfaction score over a span, with its response rate.</summary>
public class ConnectWiseSmileBackData
{
	public double Score { get; set; }
	public DateTimeOffset ScoreStartDate { get; set; }
	public DateTimeOffset ScoreEndDate { get; set; }
	public double ResponseRate { get; set; }
	public int RatedReviewsCount { get; set; }
	public int TotalReviewsCount { get; set; }
	public string? ErrorMessage { get; set; }
}
