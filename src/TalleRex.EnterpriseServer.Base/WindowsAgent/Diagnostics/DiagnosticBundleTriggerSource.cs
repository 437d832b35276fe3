namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle trigger source.
/// </summary>
public enum DiagnosticBundleTriggerSource
{
    Manual,
    Automatic,
}
