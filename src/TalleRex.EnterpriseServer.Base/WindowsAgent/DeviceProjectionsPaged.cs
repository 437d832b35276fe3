namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device projections paged.
/// </summary>
public class DeviceProjectionsPaged
{
}
