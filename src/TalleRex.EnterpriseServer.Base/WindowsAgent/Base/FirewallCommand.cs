namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: firewall command.
/// </summary>
public enum FirewallCommand
{
    DisableDomainNetworks,
    EnableDomainNetworks,
    DisablePublicNetworks,
    EnablePublicNetworks,
    DisablePrivateNetworks,
    EnablePrivateNetworks,
}
