namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: network stats.
/// </summary>
public class NetworkStats
{
    public string Name { get; set; }
    public double AvgPercentUsage { get; set; }
    public double P95PercentUsage { get; set; }
    public double TotalSentBytes { get; set; }
    public double TotalReceivedBytes { get; set; }
}
