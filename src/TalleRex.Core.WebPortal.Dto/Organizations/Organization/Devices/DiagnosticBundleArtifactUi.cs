/*
 * The outcome of reading one bundle artifact: found or not, path, size, text, a truncation flag,
 * kind and any rejection reason.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosticBundleArtifactUi
{
	public bool Found { get; set; }

	public string Path { get; set; }

	public long SizeBytes { get; set; }

	public string Text { get; set; }

	public bool Truncated { get; set; }

	public string Kind { get; set; }

	public string RejectionReason { get; set; }
}
