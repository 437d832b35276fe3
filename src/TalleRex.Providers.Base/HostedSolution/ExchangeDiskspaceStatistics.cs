namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Disk space that an organization's mailboxes take on the Exchange server.</summary>
public class ExchangeDiskspaceStatistics
{
    public long DiskSpace { get; set; }
}
