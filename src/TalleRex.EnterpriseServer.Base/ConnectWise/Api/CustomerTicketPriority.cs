namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>The priority a customer picks for a ticket they open.</summary>
public enum CustomerTicketPriority
{
	Low,
	Normal,
	High,
	Urgent,
}
