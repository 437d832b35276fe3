namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A server registered in the panel, with its Active Directory settings.
/// </summary>
public class ServerInfo : OperatingSystemInfo
{
    public int ServerId { get; set; }
    public string ServerName { get; set; }
    public string ServerUrl { get; set; }
    public string Comments { get; set; }
    public int PrimaryGroupId { get; set; }
    public string Password { get; set; }
    public bool VirtualServer { get; set; }
    public string InstantDomainAlias { get; set; }
    public string ADRootDomain { get; set; }
    public string ADDomainControllers { get; set; }
    public string ADPrimaryDomainController { get; set; }
    public bool ADSslEnabled { get; set; }
    public string ADAuthenticationType { get; set; }
    public string ADUsername { get; set; }
    public string ADPassword { get; set; }
    public bool ADEnabled { get; set; }
    public int ServicesNumber { get; set; }
    public bool AutoDiscovery { get; set; }
    public string ADParentDomain { get; set; }
    public string ADParentDomainController { get; set; }
    public string ADUsernameDomain { get; set; }
    public string PingIPAddress { get; set; }
    public string ServiceUsername { get; set; }
    public string ServicePassword { get; set; }
    public bool IsStandAlone { get; set; }
    public string ServerUrlOld { get; set; }
    public string HyperVGroupNames { get; set; }
    public string ExchangePublicFolderRootNamingContext { get; set; }
    public string Version { get; set; }
    public string Status { get; set; }
    public string Availability { get; set; }
    public DateTime? CreatedAt { get; set; }
    public DateTime? LastModifiedAt { get; set; }
}
