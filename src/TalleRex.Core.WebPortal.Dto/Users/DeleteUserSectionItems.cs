namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum DeleteUserSectionItems
{
    Assets,
    Notes,
    Passwords,
    Certificates,
    Images,
    MailboxesHostedOrg,
    Forwardings,
    Groups,
    Lists,
    Domains,
    WebSitesHostedOrg,
    IpAddressHostedOrg,
    FtpAccountsHostedOrg,
    FilesHostedOrg,
    Databases,
    SqlUsers,
    Users,
    DeletedUsers,
    SecurityGroups,
    Locations,
    OrganizationDomains,
    MailboxesExchange,
    MailboxesExchangeOnline,
    RDSCollections,
    Devices,
    CynedexCloudFolders,
    SharePointSites,
}
