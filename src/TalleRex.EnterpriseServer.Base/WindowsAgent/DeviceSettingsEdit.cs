namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device settings edit.
/// </summary>
public class DeviceSettingsEdit
{
}
