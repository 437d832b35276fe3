namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A reference to a named ConnectWise record (a ticket's status, board, type or subtype).</summary>
public class ConnectWiseApiReference
{
	public int Id { get; set; }
	public string? Name { get; set; }
}
