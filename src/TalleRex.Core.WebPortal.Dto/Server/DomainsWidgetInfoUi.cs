using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Dto.Server;

/// <summary>
/// Figures of the home page's domains widget for a hosting space. The expiring / invalid-DNS counts are
/// null when the space does not check them.
/// </summary>
public class DomainsWidgetInfoUi
{
    public int DomainsCount { get; set; }
    public int SubDomainsCount { get; set; }
    public int? ExpiringDomainsCount { get; set; }
    public int? DomainsWithInvalidDnsCount { get; set; }
    public List<DomainUi> ExpiringDomains { get; set; } = new();
    public List<DomainUi> DomainsWithInvalidDns { get; set; } = new();
}
