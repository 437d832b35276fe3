namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// A housekeeping finding of a diagnosis (not a cause of the problem), with its evidence.
/// </summary>
public class DiagnosisHousekeepingItem
{
	public string Category { get; set; }
	public string Text { get; set; }
	public List<DiagnosisEvidence> Evidence { get; set; } = [];
}
