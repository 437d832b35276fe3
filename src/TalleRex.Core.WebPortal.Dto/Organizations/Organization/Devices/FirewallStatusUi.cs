/*
 * Reported and desired firewall state for each network type, followed by fields for a flow tied to
 * a device.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class FirewallStatusUi
{
	public bool? IsDomainNetworksEnabledReported { get; set; }

	public bool? IsDomainNetworksEnabledDesired { get; set; }

	/// <summary>
	/// Only the domain reported value is nullable. The home-or-work and public reported values are
	/// plain bools that read false when unset, while all three desired values are nullable.
	/// </summary>
	public bool IsHomeOrWorkNetworksEnabledReported { get; set; }

	public bool? IsHomeOrWorkNetworksEnabledDesired { get; set; }

	public bool IsPublicNetworksEnabledReported { get; set; }

	public bool? IsPublicNetworksEnabledDesired { get; set; }
	public bool IsFlowEnabled { get; set; }
	public string Device { get; set; }
	public string Id { get; set; }
	public string DeviceId { get; set; }
	public DateTime? CreatedOnUtc { get; set; }
	public string Flow { get; set; }
	public string FlowId { get; set; }
}
