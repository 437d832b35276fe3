namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Sizes of one mailbox, in KB (a maximum of -1 is unlimited).</summary>
public class ExchangeMailboxStatistics
{
    public long TotalSize { get; set; }
    public long MaxSize { get; set; }
    public long LitigationHoldTotalSize { get; set; }
    public long PurgesTotalSize { get; set; }
    public long LitigationHoldMaxSize { get; set; }
    public long ArchivingTotalSize { get; set; }
}
