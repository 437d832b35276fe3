namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>A count for one ConnectWise member.</summary>
public class MemberCountMetric
{
	public string MemberIdentifier { get; set; }
	public string MemberName { get; set; }
	public int? UserId { get; set; }
	public int Count { get; set; }
}
