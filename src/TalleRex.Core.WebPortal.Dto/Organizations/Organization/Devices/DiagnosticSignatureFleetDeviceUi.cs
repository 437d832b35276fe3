/*
 * One device that shows a diagnostic signature: its ids, name, organization name, last-seen time
 * and a count.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosticSignatureFleetDeviceUi
{
	public int DeviceId { get; set; }

	public Guid DeviceGuid { get; set; }

	public string DeviceName { get; set; }

	/// <summary>
	/// OrgItemId and PackageId are nullable, while DeviceId and DeviceGuid always hold a value.
	/// </summary>
	public int? OrgItemId { get; set; }

	public int? PackageId { get; set; }

	public string OrganizationName { get; set; }

	public DateTime LastSeenUtc { get; set; }

	public int Count { get; set; }
}
