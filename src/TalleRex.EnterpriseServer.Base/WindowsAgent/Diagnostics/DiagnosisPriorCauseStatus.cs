namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis prior cause status.
/// </summary>
public class DiagnosisPriorCauseStatus
{
    public string Reference { get; set; }
    public string Title { get; set; }
    public DiagnosisPriorCauseState Status { get; set; }
    public List<DiagnosisEvidence> Evidence { get; set; }
    public string Note { get; set; }
}
