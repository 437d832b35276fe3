namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A server registered in the panel, with its Active Directory settings.
/// </summary>
public class ServerInfo
{
    public int ServerId { get; set; }
    public string ServerName { get; set; }
    public string ServerUrl { get; set; }
    public string Comments { get; set; }
    public int PrimaryGroupId { get; set; }
    public string Password { get; set; }
    public bool VirtualServer { get; set; }
    public string InstantDomainAlias { get; set; }
    public string AdRootDomain { get; set; }
    public string AdDomainControllers { get; set; }
    public string AdPrimaryDomainController { get; set; }
    public bool AdSslEnabled { get; set; }
    public string AdAuthenticationType { get; set; }
    public string AdUsername { get; set; }
    public string AdPassword { get; set; }
    public bool AdEnabled { get; set; }
    public int ServicesNumber { get; set; }
    public bool AutoDiscovery { get; set; }
}
