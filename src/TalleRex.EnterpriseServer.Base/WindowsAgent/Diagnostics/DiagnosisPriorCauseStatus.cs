namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// The status, in this diagnosis, of a cause that an earlier diagnosis found.
/// </summary>
public class DiagnosisPriorCauseStatus
{
	public string Reference { get; set; }
	public string Title { get; set; }
	public DiagnosisPriorCauseState Status { get; set; }
	public List<DiagnosisEvidence> Evidence { get; set; } = [];
	public string Note { get; set; }
}
