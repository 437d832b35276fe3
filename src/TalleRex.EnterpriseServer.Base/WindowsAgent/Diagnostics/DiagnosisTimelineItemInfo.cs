namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis timeline item info.
/// </summary>
public class DiagnosisTimelineItemInfo
{
    public string Id { get; set; }
    public string Kind { get; set; }
    public string Title { get; set; }
    public string Detail { get; set; }
    public string Collector { get; set; }
    public string Artifact { get; set; }
    public string Severity { get; set; }
    public DateTime? OccurredAtUtc { get; set; }
}
