namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic profile recommendation.
/// </summary>
public class DiagnosticProfileRecommendation
{
    public DiagnosticCollectionProfile Profile { get; set; }
    public string Reason { get; set; }
    public bool FullWithheld { get; set; }
    public DateTime? LastBugcheckUtc { get; set; }
}
