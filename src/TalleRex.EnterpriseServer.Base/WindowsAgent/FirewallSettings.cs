namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: firewall settings.
/// </summary>
public class FirewallSettings
{
    public bool EnforceFirewall { get; set; }
    public bool PublicNetworkEnabled { get; set; }
    public bool PrivateNetworkEnabled { get; set; }
    public bool DomainNetworkEnabled { get; set; }
}
