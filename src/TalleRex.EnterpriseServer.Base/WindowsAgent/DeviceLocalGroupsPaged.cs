namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device local groups paged.
/// </summary>
public class DeviceLocalGroupsPaged
{
    public int Count { get; set; }
    public DeviceLocalGroup[] Items { get; set; }
}
