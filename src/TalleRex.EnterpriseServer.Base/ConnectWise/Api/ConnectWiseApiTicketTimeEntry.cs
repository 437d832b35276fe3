namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A ConnectWise time entry of a member (Identifier), from TimeStart to TimeEnd.</summary>
public class ConnectWiseApiTicketTimeEntry
{
	public string? Identifier { get; set; }
	public DateTimeOffset TimeStart { get; set; }
	public DateTimeOffset TimeEnd { get; set; }
}
