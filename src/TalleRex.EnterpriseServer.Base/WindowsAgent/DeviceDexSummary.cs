namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex summary.
/// </summary>
public class DeviceDexSummary
{
}
