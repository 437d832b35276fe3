namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle progress request.
/// </summary>
public class DiagnosticBundleProgressRequest
{
}
