namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle download link.
/// </summary>
public class DiagnosticBundleDownloadLink
{
}
