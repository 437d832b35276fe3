namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: cpu stats.
/// </summary>
public class CpuStats
{
    public double AvgPercent { get; set; }
    public double P50Percent { get; set; }
    public double P95Percent { get; set; }
    public double P99Percent { get; set; }
    public double PeakPercent { get; set; }
    public double TimeAbove80PctRatio { get; set; }
    public CpuCoreStats[] PerCore { get; set; }
}
