namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device summary.
/// </summary>
public class DeviceSummary
{
}
