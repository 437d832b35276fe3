namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>An upcoming schedule entry of a technician (MemberIdentifier) on a customer's ticket.</summary>
public class ConnectWiseApiUpcomingSchedule
{
	public int TicketId { get; set; }
	public string? Summary { get; set; }
	public DateTimeOffset? DateStart { get; set; }
	public DateTimeOffset? DateEnd { get; set; }
	public string? MemberIdentifier { get; set; }
}
