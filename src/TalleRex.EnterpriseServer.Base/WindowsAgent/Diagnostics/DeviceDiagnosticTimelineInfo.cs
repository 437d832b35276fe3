namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: device diagnostic timeline info.
/// </summary>
public class DeviceDiagnosticTimelineInfo
{
    public int AnalysisId { get; set; }
    public List<DiagnosisTimelineItemInfo> Items { get; set; }
    public List<DiagnosisTimelineItemInfo> Findings { get; set; }
}
