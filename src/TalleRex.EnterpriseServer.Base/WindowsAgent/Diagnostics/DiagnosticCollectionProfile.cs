namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic collection profile.
/// </summary>
public enum DiagnosticCollectionProfile
{
    AgentLogs,
    Standard,
    Full,
    Triage,
}
