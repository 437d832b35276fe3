/*
 * One diagnosis run for a device as the portal shows it. It covers the bundle and device it
 * belongs to, its status and times, the model and prompt version used, and either a result or a
 * failure reason, with token and duration counts.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DeviceDiagnosisUi
{
	public int Id { get; set; }

	public int BundleId { get; set; }

	public int DeviceId { get; set; }

	public DiagnosisStatusUi Status { get; set; }

	public int? RequestedByUserId { get; set; }

	public DateTime RequestedAtUtc { get; set; }

	/// <summary>
	/// Nullable, unlike RequestedAtUtc, so a run can have a request time but no completion time.
	/// </summary>
	public DateTime? CompletedAtUtc { get; set; }

	public string ModelName { get; set; }

	public string PromptVersion { get; set; }

	public DiagnosisResultUi Result { get; set; }

	public string FailureReason { get; set; }

	public int? InputTokens { get; set; }

	public int? OutputTokens { get; set; }

	public int? DurationMs { get; set; }
}
