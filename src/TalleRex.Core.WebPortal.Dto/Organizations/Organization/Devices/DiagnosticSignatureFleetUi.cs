namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// The fleet view of one signature over a number of days, with a fleet-wide device count, the
/// listed devices and a separate visible device count.
/// </summary>
public class DiagnosticSignatureFleetUi
{
	public string Signature { get; set; }

	public int Days { get; set; }

	public int FleetDeviceCount { get; set; }

	public List<DiagnosticSignatureFleetDeviceUi> Devices { get; set; } = [];

	public int VisibleDeviceCount { get; set; }
}
