namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>The ticket counters of the ConnectWise dashboard.</summary>
public enum ConnectWiseApiTicketScores
{
	Net,
	AvgTPH,
	MaxLoad,
	Tickets,
	Created,
	Resolved,
	ResolvedUnassigned,
	Scheduled,
	Emergency,
	NotAssigned,
	HighPriority,
	EmergencyOver48h,
	HighPriorityOver48h,
}
