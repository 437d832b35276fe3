namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device local users paged.
/// </summary>
public class DeviceLocalUsersPaged
{
    public int Count { get; set; }
    public DeviceLocalUser[] Items { get; set; }
}
