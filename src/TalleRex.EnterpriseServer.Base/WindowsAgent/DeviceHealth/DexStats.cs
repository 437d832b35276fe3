namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex stats.
/// </summary>
public class DexStats
{
    public int TotalEvents { get; set; }
    public int CriticalCount { get; set; }
    public int HighCount { get; set; }
    public int MediumCount { get; set; }
    public int LowCount { get; set; }
    public DexNamedCount[] ByCategory { get; set; }
    public DexNamedCount[] ByChannel { get; set; }
    public DexNamedCount[] TopNoisyApps { get; set; }
    public DexCriticalEvent[] CriticalEvents { get; set; }
}
