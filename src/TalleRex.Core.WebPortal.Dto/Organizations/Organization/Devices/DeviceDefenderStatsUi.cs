namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The Defender for Endpoint figures shown on the device's general tab.
/// </summary>
public class DeviceDefenderStatsUi
{
    public int RecommendationsCount { get; set; }
    public int WeaknessesCount { get; set; }
    public string ExposureLevel { get; set; }
    public DeviceDefenderCriticalityLevelUi? CriticalityLevel { get; set; }
}
