namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: disk queue stats.
/// </summary>
public class DiskQueueStats
{
    public double AvgLength { get; set; }
    public double P95Length { get; set; }
    public double PeakLength { get; set; }
}
