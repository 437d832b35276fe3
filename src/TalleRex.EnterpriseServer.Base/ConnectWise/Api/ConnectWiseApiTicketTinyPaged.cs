namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>One page of the SLA ticket details, with the count of all of them.</summary>
public class ConnectWiseApiTicketTinyPaged
{
	public ConnectWiseApiTicketTiny[] Items { get; set; }
	public int TotalCount { get; set; }
}
