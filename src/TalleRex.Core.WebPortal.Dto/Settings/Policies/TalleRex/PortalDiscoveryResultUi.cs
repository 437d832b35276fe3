/*
 * Reports one discovered server by service id, server name and host names; the strings and the
 * array start empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class PortalDiscoveryResultUi
{
	public int ServiceId { get; set; }

	public string ServerName { get; set; } = string.Empty;

	public string[] Hostnames { get; set; } = Array.Empty<string>();
}
