namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: device stats rollup.
/// </summary>
public class DeviceStatsRollup
{
    public DeviceStatsMeta Meta { get; set; }
    public DexScoreResult HealthScore { get; set; }
    public DexRollupIssue? RollupIssue { get; set; }
    public CpuStats Cpu { get; set; }
    public MemoryStats Memory { get; set; }
    public PagingStats Paging { get; set; }
    public DriveStats[] Drives { get; set; }
    public NetworkStats[] Network { get; set; }
    public GpuStats Gpu { get; set; }
    public WifiStats Wifi { get; set; }
    public DiskQueueStats DiskQueue { get; set; }
    public SampleStats Samples { get; set; }
    public DexStats Dex { get; set; }
}
