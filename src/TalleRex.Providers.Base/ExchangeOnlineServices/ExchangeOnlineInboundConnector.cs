namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// An inbound connector (Get-/New-/Set-InboundConnector); EFSkipIPs and EFUsers are the enhanced filtering settings.
/// </summary>
public class ExchangeOnlineInboundConnector
{
    public string Identity { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public string[] SenderDomains { get; set; }
    public string[] SenderIPAddresses { get; set; }
    public bool RestrictDomainsToIPAddresses { get; set; }
    public bool RequireTls { get; set; }
    public string[] EFSkipIPs { get; set; }
    public bool EFSkipLastIP { get; set; }
    public string[] EFUsers { get; set; }
    public bool IsEmailRouteAttached { get; set; }
}
