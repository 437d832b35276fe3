namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: wifi stats.
/// </summary>
public class WifiStats
{
    public double AvgSignalQuality { get; set; }
    public int MinSignalQuality { get; set; }
}
