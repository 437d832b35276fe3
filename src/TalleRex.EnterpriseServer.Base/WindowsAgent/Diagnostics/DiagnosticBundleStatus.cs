namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle status.
/// </summary>
public enum DiagnosticBundleStatus
{
    Pending,
    Available,
    Failed,
    Expired,
}
