namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Progress of a mailbox export, from Get-MailboxExportRequestStatistics.</summary>
public class ExchangeMailboxExportRequestStatistics
{
    public string Status { get; set; }
    public int PercentComplete { get; set; }
    public string FilePath { get; set; }
    public string Message { get; set; }
}
