/*
 * Carries input for adding a server: name, URL, password, and virtual-server and auto-discovery
 * flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class AddServerEntryUi
{
    public string ServerName { get; set; }
    public Uri ServerUrl { get; set; }
    public string Password { get; set; }
    public bool VirtualServer { get; set; }
    public bool AutoDiscovery { get; set; }
}
