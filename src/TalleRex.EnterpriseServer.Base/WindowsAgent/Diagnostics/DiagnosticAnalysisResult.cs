namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic analysis result.
/// </summary>
public class DiagnosticAnalysisResult
{
    public int SchemaVersion { get; set; }
    public string Summary { get; set; }
    public List<DiagnosisCause> Causes { get; set; }
    public List<string> Gaps { get; set; }
    public List<string> NotApplicable { get; set; }
    public List<string> Omissions { get; set; }
    public List<DiagnosisEvidence> HealthEvidence { get; set; }
    public List<string> QuestionsForUser { get; set; }
    public List<string> ChangesSincePrevious { get; set; }
    public List<DiagnosisHousekeepingItem> Housekeeping { get; set; }
    public List<DiagnosisPriorCauseStatus> PriorCauses { get; set; }
    public List<DiagnosisFleetMatch> FleetMatches { get; set; }
    public bool InsufficientEvidence { get; set; }
    public string InsufficientEvidenceReason { get; set; }
    public bool Healthy { get; set; }
    public DateTime? PreviousCollectedAtUtc { get; set; }
    public string Explanation { get; set; }
}
