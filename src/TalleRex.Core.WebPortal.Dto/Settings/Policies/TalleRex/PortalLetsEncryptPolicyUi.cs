/*
 * Holds certificate settings for three sites (portal, WebDav and core WebDav), each with an enable
 * flag, an optional site name override, an HTTPS port and an acknowledgement flag, plus a shared
 * email and a key pair string.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class PortalLetsEncryptPolicyUi : PolicyUiBase
{
	public string? Email { get; set; }

	public bool PortalEnabled { get; set; }

	public string? PortalSiteNameOverride { get; set; }

	/// <summary>
	/// Each of the three ports starts at 443, and nothing here limits their range.
	/// </summary>
	public int PortalHttpsPort { get; set; } = 443;

	public bool PortalAcknowledged { get; set; }

	public bool WebDavEnabled { get; set; }

	public string? WebDavSiteNameOverride { get; set; }

	public int WebDavHttpsPort { get; set; } = 443;

	public bool WebDavAcknowledged { get; set; }

	public bool CoreWebDavEnabled { get; set; }

	public string? CoreWebDavSiteNameOverride { get; set; }

	public int CoreWebDavHttpsPort { get; set; } = 443;

	public bool CoreWebDavAcknowledged { get; set; }
	public string? PfxKeyPair { get; set; }
}
