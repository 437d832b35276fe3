namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// Counts and lists for a space's domains widget. A null count means the figure is not
/// available for the space.
/// </summary>
public class DomainsWidgetInfo
{
    public int DomainsCount { get; set; }
    public int SubDomainsCount { get; set; }
    public int? ExpiringDomainsCount { get; set; }
    public int? DomainsWithInvalidDnsCount { get; set; }
    public List<DomainInfo> ExpiringDomains { get; set; }
    public List<DomainInfo> DomainsWithInvalidDns { get; set; }
}
