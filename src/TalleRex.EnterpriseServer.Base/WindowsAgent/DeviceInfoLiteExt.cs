namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device info lite ext.
/// </summary>
public class DeviceInfoLiteExt : DeviceInfoLite
{
}
