namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>The board, priority and type names a customer may pick from when opening a ticket.</summary>
public class ConnectWiseApiCustomerTicketsMetadata
{
	public List<string>? Boards { get; set; }
	public List<string>? Priorities { get; set; }
	public List<string>? Types { get; set; }
}
