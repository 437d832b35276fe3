namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device defender stats.
/// </summary>
public class DeviceDefenderStats
{
    public int RecommendationsCount { get; set; }
    public int WeaknessesCount { get; set; }
    public string ExposureLevel { get; set; }
    public DeviceDefenderCriticalityLevel? CriticalityLevel { get; set; }
}
