namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device renamed result.
/// </summary>
public class DeviceRenamedResult
{
}
