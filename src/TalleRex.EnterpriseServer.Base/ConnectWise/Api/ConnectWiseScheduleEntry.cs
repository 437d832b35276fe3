namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A ConnectWise schedule entry (an appointment of a member on a ticket).</summary>
public class ConnectWiseScheduleEntry
{
	public DateTimeOffset? DateStart { get; set; }
	public DateTimeOffset? DateEnd { get; set; }
	public string? MemberIdentifier { get; set; }
	public bool? DoneFlag { get; set; }
}
