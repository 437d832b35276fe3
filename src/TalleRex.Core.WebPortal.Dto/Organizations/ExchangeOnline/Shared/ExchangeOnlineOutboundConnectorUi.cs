namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;

/// <summary>
/// An outbound connector of the tenant: its smart hosts or MX routing, TLS settings and recipient domains.
/// </summary>
public class ExchangeOnlineOutboundConnectorUi
{
    public string Identity { get; set; }
    public string Name { get; set; }
    public string TlsSettings { get; set; }
    public bool UseMxRecord { get; set; }
    public bool IsTransportRuleScoped { get; set; }
    public string[] SmartHosts { get; set; }
    public string[] RecipientDomains { get; set; }
}
