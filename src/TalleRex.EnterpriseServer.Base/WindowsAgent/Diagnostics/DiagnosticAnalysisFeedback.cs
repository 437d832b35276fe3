namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic analysis feedback.
/// </summary>
public class DiagnosticAnalysisFeedback
{
    public int Id { get; set; }
    public int? AnalysisId { get; set; }
    public DiagnosisFeedbackVerdict Verdict { get; set; }
    public string ActualCause { get; set; }
    public string JudgedCause { get; set; }
    public string ModelName { get; set; }
    public string PromptVersion { get; set; }
    public int? UserId { get; set; }
    public DateTime CreatedAtUtc { get; set; }
}
