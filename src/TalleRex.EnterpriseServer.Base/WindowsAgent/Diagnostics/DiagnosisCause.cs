namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis cause.
/// </summary>
public class DiagnosisCause
{
    public int Rank { get; set; }
    public int Confidence { get; set; }
    public string Title { get; set; }
    public string Explanation { get; set; }
    public string Component { get; set; }
    public DiagnosisComponentKind ComponentKind { get; set; }
    public string Remediation { get; set; }
    public DiagnosisImpact Impact { get; set; }
    public DiagnosisUrgency Urgency { get; set; }
    public string EscalateWhen { get; set; }
    public string RankNote { get; set; }
    public string ActionId { get; set; }
    public List<DiagnosisEvidence> Evidence { get; set; }
    public List<string> ConfirmSteps { get; set; }
    public List<string> FixSteps { get; set; }
    public List<string> FleetReferences { get; set; }
}
