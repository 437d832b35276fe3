namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Load of one CPU core over the reported period: average and 95th percentile, in percent.
/// </summary>
public class CpuCoreStats
{
    public string Name { get; set; }
    public double AvgPercent { get; set; }
    public double P95Percent { get; set; }
}
