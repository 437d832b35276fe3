namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: device problem report result.
/// </summary>
public class DeviceProblemReportResult
{
}
