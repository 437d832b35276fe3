namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>A type / subtype / item of open tickets, with how many tickets have it.</summary>
public class ConnectWiseTicketType
{
	public string Type { get; set; }
	public string SubType { get; set; }
	public string Item { get; set; }
	public int Count { get; set; }
}
