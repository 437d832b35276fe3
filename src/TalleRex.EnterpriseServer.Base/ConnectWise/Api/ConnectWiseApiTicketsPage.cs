namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>One page of a customer contact's tickets, with the count of all of them.</summary>
public class ConnectWiseApiTicketsPage
{
	public ConnectWiseApiTicket[] Items { get; set; }
	public int Total { get; set; }
}
