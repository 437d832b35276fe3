/*
 * One entry on a diagnostic bundle timeline, with kind, title, detail, source collector and
 * artifact, severity and an optional time.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisTimelineItemUi
{
	public string Id { get; set; }

	public string Kind { get; set; }

	public string Title { get; set; }

	public string Detail { get; set; }

	public string Collector { get; set; }

	/// <summary>
	/// Path is null when this is null or empty, and is just Artifact when Collector is empty.
	/// </summary>
	public string Artifact { get; set; }

	/// <summary>
	/// "Collector/Artifact" path string for rendering.
	/// </summary>
	public string Path => string.IsNullOrEmpty(Artifact) ? null : (string.IsNullOrEmpty(Collector) ? Artifact : $"{Collector}/{Artifact}");

	public string Severity { get; set; }

	public DateTime? OccurredAtUtc { get; set; }
}
