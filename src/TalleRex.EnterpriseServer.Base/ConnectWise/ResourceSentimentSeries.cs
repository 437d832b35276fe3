namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>How many negative-sentiment tickets one resource (technician) had.</summary>
public class ResourceSentimentSeries
{
	public string ResourceId { get; set; }
	public string ResourceName { get; set; }
	public int NegativeSentimentCount { get; set; }
}
