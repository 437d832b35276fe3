namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle assistant link.
/// </summary>
public class DiagnosticBundleAssistantLink
{
}
