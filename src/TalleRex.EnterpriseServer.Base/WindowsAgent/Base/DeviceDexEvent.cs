namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: device dex event.
/// </summary>
public class DeviceDexEvent
{
}
