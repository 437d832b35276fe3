namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis component kind.
/// </summary>
public enum DiagnosisComponentKind
{
}
