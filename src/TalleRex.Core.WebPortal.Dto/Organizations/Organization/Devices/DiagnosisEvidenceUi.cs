/*
 * One piece of evidence cited by a diagnosis, with the collector and artifact it came from.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisEvidenceUi
{
	public string Kind { get; set; }

	public string Reference { get; set; }

	public string Label { get; set; }

	public string Collector { get; set; }

	/// <summary>
	/// Path is null whenever this is null or empty. Collector "net" with Artifact "dns.txt" gives
	/// "net/dns.txt", and an empty Collector gives just "dns.txt".
	/// </summary>
	public string Artifact { get; set; }

	/// <summary>
	/// "Collector/Artifact" path string for rendering.
	/// </summary>
	public string Path => string.IsNullOrEmpty(Artifact) ? null : (string.IsNullOrEmpty(Collector) ? Artifact : $"{Collector}/{Artifact}");

	public string Note { get; set; }
}
