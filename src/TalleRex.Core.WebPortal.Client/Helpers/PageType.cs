namespace TalleRex.Core.WebPortal.Client.Helpers;

/// <summary>
/// The page that a list or panel link leads to; each page builds the link's address from it.
/// </summary>
public enum PageType
{
    DomainAdd,
    DomainEdit,
    DomainRegistrarEdit,
    DomainRegistrarTransfer,
    DnsRecords,
    WebsiteAdd,
    WebsiteEdit,
    MailDomains,
    ExchangeServerDomains,
    ExchangeServerOrganization,
    ServerEdit,
    ServerHome,
    PackageHome,
    UserHome
}
