namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: paging stats.
/// </summary>
public class PagingStats
{
    public double AvgUsagePercent { get; set; }
    public double P95UsagePercent { get; set; }
    public double PeakUsagePercent { get; set; }
}
