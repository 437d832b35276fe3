namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>A mailbox export (to a .pst file) as Get-MailboxExportRequest reports it.</summary>
public class ExchangeMailboxExportRequest
{
    public string Name { get; set; }
    public Guid RequestGuid { get; set; }
    public string RequestQueue { get; set; }
    public string Status { get; set; }
    public bool IsCompleted { get; set; }
}
