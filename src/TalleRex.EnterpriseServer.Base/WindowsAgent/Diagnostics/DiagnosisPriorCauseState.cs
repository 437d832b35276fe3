namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis prior cause state.
/// </summary>
public enum DiagnosisPriorCauseState
{
    StillPresent,
    Resolved,
    Changed,
}
