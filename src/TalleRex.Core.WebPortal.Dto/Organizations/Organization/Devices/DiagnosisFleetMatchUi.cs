/*
 * A signature matched across the fleet, with its device count, OrgCount and optional first-seen
 * time.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisFleetMatchUi
{
	public string Reference { get; set; }

	public string Signature { get; set; }

	public int DeviceCount { get; set; }

	public int OrgCount { get; set; }

	public DateTime? FirstSeenUtc { get; set; }
}
