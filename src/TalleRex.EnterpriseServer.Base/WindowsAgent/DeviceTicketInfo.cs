namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device ticket info.
/// </summary>
public class DeviceTicketInfo
{
    public int TicketId { get; set; }
    public DeviceTicketSource Source { get; set; }
    public string Summary { get; set; }
    public string StatusName { get; set; }
    public bool IsClosed { get; set; }
    public DateTime OpenedUtc { get; set; }
    public DateTime? LastUpdatedUtc { get; set; }
    public DateTime? ClosedUtc { get; set; }
    public int? FirstAnalysisId { get; set; }
    public int? LastAnalysisId { get; set; }
    public string AttachmentOutcome { get; set; }
    public string TicketUrl { get; set; }
}
