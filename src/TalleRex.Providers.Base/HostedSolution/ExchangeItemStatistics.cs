namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeItemStatistics
{
    public int ArchivingTotalSizeMb { get; set; }
    public string ItemName { get; set; }
    public DateTime LastAccessTime { get; set; }
    public DateTime LastLogoff { get; set; }
    public DateTime LastLogon { get; set; }
    public DateTime LastModificationTime { get; set; }
    public int LitigationHoldTotalSizeMb { get; set; }
    public int TotalItems { get; set; }
    public int TotalSizeMB { get; set; }
}
