namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: device diagnostic analysis info.
/// </summary>
public class DeviceDiagnosticAnalysisInfo
{
    public int Id { get; set; }
    public int BundleId { get; set; }
    public int DeviceId { get; set; }
    public DiagnosisStatus Status { get; set; }
    public int? RequestedByUserId { get; set; }
    public DateTime RequestedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public string ModelName { get; set; }
    public string PromptVersion { get; set; }
    public DiagnosticAnalysisResult Result { get; set; }
    public string FailureReason { get; set; }
    public int? InputTokens { get; set; }
    public int? OutputTokens { get; set; }
    public int? DurationMs { get; set; }
}
