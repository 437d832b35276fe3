namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: autopatch device status.
/// </summary>
public class AutopatchDeviceStatus
{
}
