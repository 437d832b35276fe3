namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: device diagnostic bundle info.
/// </summary>
public class DeviceDiagnosticBundleInfo
{
    public int Id { get; set; }
    public Guid BundleGuid { get; set; }
    public int DeviceId { get; set; }
    public DiagnosticCollectionProfile Profile { get; set; }
    public DiagnosticBundleStatus Status { get; set; }
    public DiagnosticBundleTriggerSource TriggerSource { get; set; }
    public string TriggerReason { get; set; }
    public int? TicketId { get; set; }
    public int? RequestedByUserId { get; set; }
    public DateTime RequestedAtUtc { get; set; }
    public DateTime? CollectedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public long? SizeBytes { get; set; }
    public bool IsPartial { get; set; }
    public string FailedCollectors { get; set; }
    public int? ProgressPercent { get; set; }
    public string ProgressStage { get; set; }
    public DateTime? ProgressAtUtc { get; set; }
    public DateTime? DeliverUntilUtc { get; set; }
    public DateTime? ExpiresAtUtc { get; set; }
}
