using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;

/// <summary>
/// Takes the problems that users report from their devices.
/// </summary>
public interface IDeviceProblemReportService
{
    Task<DeviceProblemReportResult> ReportDeviceProblem(Guid guid, int orgItemId, string reporterEmail, string description);
}
