namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// A piece of evidence behind a diagnosis: what it is, and the collector and artifact of the diagnostic bundle it
/// came from.
/// </summary>
public class DiagnosisEvidence
{
	public string Kind { get; set; }
	public string Reference { get; set; }
	public string Label { get; set; }
	public string Collector { get; set; }
	public string Artifact { get; set; }
	public string Note { get; set; }
}
