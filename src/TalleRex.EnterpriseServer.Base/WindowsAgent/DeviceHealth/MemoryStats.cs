namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: memory stats.
/// </summary>
public class MemoryStats
{
    public double TotalMb { get; set; }
    public double AvgUsedPercent { get; set; }
    public double P95UsedPercent { get; set; }
    public double PeakUsedPercent { get; set; }
}
