namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: gpu stats.
/// </summary>
public class GpuStats
{
    public double AvgPercent { get; set; }
    public double P95Percent { get; set; }
    public double PeakPercent { get; set; }
}
