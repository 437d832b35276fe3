namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// A diagnostic bundle download: its URI and file name.
/// </summary>
public class DiagnosticBundleDownloadUi
{
	public string Uri { get; set; }

	public string FileName { get; set; }
}
