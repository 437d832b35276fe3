namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex score components.
/// </summary>
public class DexScoreComponents
{
    public int Cpu { get; set; }
    public int Memory { get; set; }
    public int DiskCapacity { get; set; }
    public int DiskPerformance { get; set; }
    public int DexEvents { get; set; }
    public int Connectivity { get; set; }
    public int Gpu { get; set; }
    public int Hardware { get; set; }
    public int Wifi { get; set; }
    public int UpdateHealth { get; set; }
}
