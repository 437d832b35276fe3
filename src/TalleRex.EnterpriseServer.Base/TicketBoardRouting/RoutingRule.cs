namespace TalleRex.EnterpriseServer.Base.TicketBoardRouting;

/// <summary>
/// A rule that moves ConnectWise tickets matching a request from source boards to a destination
/// board (or to the SOC processor).
/// </summary>
public class RoutingRule
{
    public int Id { get; set; }
    public string Request { get; set; } = string.Empty;
    public int[] SourceBoardIds { get; set; } = [];
    public int? DestinationBoardId { get; set; }
    public string CompanyIdentifier { get; set; } = string.Empty;
    public bool SendToSocProcessor { get; set; }
    public string Validation { get; set; } = string.Empty;
}
