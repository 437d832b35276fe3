namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>The totals of the service watch: missed tickets, follow-ups, escalations and old tickets.</summary>
public class ServiceWatchSummary
{
	public int MissedTotal { get; set; }
	public int FollowUpsTotal { get; set; }
	public int EscalationsTotal { get; set; }
	public int OldTicketsCurrent { get; set; }
	public int OldTicketsCrossed { get; set; }
	public int OldTicketsBacklog { get; set; }
	public List<MemberCountMetric> FollowUpExceededTechs { get; set; } = new();
}
