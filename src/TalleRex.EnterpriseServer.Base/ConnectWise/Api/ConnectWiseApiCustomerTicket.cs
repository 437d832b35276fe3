namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>One customer ticket with its notes and schedule entries, for the ticket detail page.</summary>
public class ConnectWiseApiCustomerTicket
{
	public ConnectWiseApiTicket? Ticket { get; set; }
	public List<ConnectWiseApiTicketNote>? Notes { get; set; }
	public List<ConnectWiseScheduleEntry>? Schedules { get; set; }
	public bool IsEscalated { get; set; }
}
