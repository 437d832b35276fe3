namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// What became of a cause found by an earlier diagnosis of the same device.
/// </summary>
public enum DiagnosisPriorCauseState
{
	StillPresent,
	Resolved,
	Changed
}
