namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle upload begin request.
/// </summary>
public class DiagnosticBundleUploadBeginRequest
{
}
