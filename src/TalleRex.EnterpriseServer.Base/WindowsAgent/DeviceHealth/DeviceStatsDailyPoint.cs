namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: device stats daily point.
/// </summary>
public class DeviceStatsDailyPoint
{
    public DateTime DateUtc { get; set; }
    public int ScoreOverall { get; set; }
    public DexBand Band { get; set; }
    public bool Suppressed { get; set; }
    public double CpuAvgPercent { get; set; }
    public double CpuP95Percent { get; set; }
    public double MemoryP95UsedPercent { get; set; }
    public double? WorstDriveFreePercent { get; set; }
    public double DiskQueueP95Length { get; set; }
    public double GpuP95Percent { get; set; }
    public int DexTotalEvents { get; set; }
    public int DexCriticalEvents { get; set; }
    public double GapRatio { get; set; }
}
