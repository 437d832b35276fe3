namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Desired firewall state: whether it is enforced, and whether it is on for public, private and
/// domain networks.
/// </summary>
public class FirewallSettingsUi
{
	public bool EnforceFirewall { get; set; }

	public bool PublicNetworkEnabled { get; set; }

	public bool PrivateNetworkEnabled { get; set; }

	public bool DomainNetworkEnabled { get; set; }
}
