namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device command info.
/// </summary>
public class DeviceCommandInfo
{
}
