/*
 * Show flags for domains, subdomains, expiring domains and domains with invalid DNS.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public class DomainsSettingsUi
{
    public bool ShowDomains { get; set; }
    public bool ShowSubDomains { get; set; }
    public bool ShowExpiringDomains { get; set; }
    public bool ShowDomainsWithInvalidDns { get; set; }
}
