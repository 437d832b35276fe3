using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Details of one diagnostic bundle request for a device, from the request through collection to
/// completion or expiry.
/// </summary>
public class DeviceDiagnosticBundleUi
{
    public int Id { get; set; }
    public Guid BundleGuid { get; set; }
    public int DeviceId { get; set; }
    public DiagnosticCollectionProfileUi Profile { get; set; }
    public DiagnosticBundleStatusUi Status { get; set; }
    public DiagnosticBundleTriggerSourceUi TriggerSource { get; set; }
    public string TriggerReason { get; set; }
    /// <summary>
    /// Null when the request is not linked to a ticket.
    /// </summary>
    public int? TicketId { get; set; }
    public int? RequestedByUserId { get; set; }
    public DateTime RequestedAtUtc { get; set; }
    public DateTime? CollectedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public long? SizeBytes { get; set; }
    /// <summary>
    /// True when the bundle was produced but some collectors did not succeed; FailedCollectors then
    /// names them.
    /// </summary>
    public bool IsPartial { get; set; }
    public string FailedCollectors { get; set; }
    /// <summary>
    /// Null until the agent reports progress; ProgressStage and ProgressAtUtc come with the same
    /// report.
    /// </summary>
    public int? ProgressPercent { get; set; }
    public string ProgressStage { get; set; }
    public DateTime? ProgressAtUtc { get; set; }

    /// <summary>
    /// Time by which the agent should start delivering this bundle's bytes. Extended on every
    /// upload-start.
    /// </summary>
    public DateTime? DeliverUntilUtc { get; set; }

    /// <summary>
    /// Hard deadline past which the bundle is no longer guaranteed to be downloadable. Subject
    /// to the retention sweeper - actual deletion can occur up to one sweep tick past this value
    /// </summary>
    public DateTime? ExpiresAtUtc { get; set; }
}
