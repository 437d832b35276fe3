/*
 * Holds a server's editable settings: id, name, URL, comments, primary group, a WriteOnlySecret
 * password, the virtual-server flag, an instant domain alias, and the Ad-prefixed directory
 * settings, whose AdPassword is also WriteOnlySecret.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ServerInfoEntryUi
{
    public int ServerId { get; set; }

    public string ServerName { get; set; }

    public string ServerUrl { get; set; }

    public string Comments { get; set; }

    public int PrimaryGroupId { get; set; }

    [WriteOnlySecret]
    public string Password { get; set; }

    public bool VirtualServer { get; set; }

    public string InstantDomainAlias { get; set; }

    public string AdRootDomain { get; set; }

    public string AdDomainControllers { get; set; }

    public string AdPrimaryDomainController { get; set; }

    public bool AdSslEnabled { get; set; }

    public string AdAuthenticationType { get; set; }

    public string AdUsername { get; set; }

    [WriteOnlySecret]
    public string AdPassword { get; set; }

    public bool AdEnabled { get; set; }
}
