namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle upload complete request.
/// </summary>
public class DiagnosticBundleUploadCompleteRequest
{
}
