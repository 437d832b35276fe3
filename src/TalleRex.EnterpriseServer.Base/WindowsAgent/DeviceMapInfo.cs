namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device map info.
/// </summary>
public class DeviceMapInfo
{
    public decimal? Latitude { get; set; }
    public decimal? Longitude { get; set; }
}
