namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis evidence.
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
