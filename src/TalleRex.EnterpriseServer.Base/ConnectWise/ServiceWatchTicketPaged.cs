namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>One page of service watch tickets, with the count of all of them.</summary>
public class ServiceWatchTicketPaged
{
	public ServiceWatchTicket[] Items { get; set; }
	public int TotalCount { get; set; }
}
