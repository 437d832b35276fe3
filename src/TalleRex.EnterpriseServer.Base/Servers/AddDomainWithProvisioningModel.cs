namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// What to set up with a new domain when it is added in the background: DNS zone, web site,
/// mail domain, instant alias, email security and the ConnectWise DNS check switches.
/// </summary>
public class AddDomainWithProvisioningModel
{
    public DomainType DomainType { get; set; }
    public string DomainName { get; set; }
    public bool AllowSubDomains { get; set; }
    public bool AllowInstanceAliasHostnames { get; set; }
    public bool AllowHypervHostnames { get; set; }
    public bool AllowHypervForAllCustomers { get; set; }
    public bool IsDisableExpirationNotifications { get; set; }
    public bool EnableDns { get; set; }
    public bool CreateWebSite { get; set; }
    public bool EnableSslForWebSite { get; set; }
    public string WebSiteHostName { get; set; }
    public bool AssignToWebSite { get; set; }
    public int SelectedWebSiteId { get; set; }
    public int SelectedMailDomainId { get; set; }
    public bool AssignInstantAlias { get; set; }
    public int SelectedInstantAliasId { get; set; }
    public bool EnableEmailSecurity { get; set; }
    public int EmailSecurityRouteId { get; set; }
    public string EmailSecurityEmail { get; set; }
    public string EmailSecurityAdminContact { get; set; }
    public string EmailSecurityPassword { get; set; }
    public bool ExcludeDomainFromDmarcAutoCorrection { get; set; }
    public bool CwDisableTicketCreationDkimDnsMissing { get; set; }
    public bool CwDisableTicketCreationSpfDnsMissing { get; set; }
    public bool CwDisableTicketCreationDmarcDnsMissing { get; set; }
    public bool CwDisableTicketCreationDkimSignatureNotConfigured { get; set; }
    public bool CwDisableTicketCreationDmarcRecordIsNonCompliant { get; set; }
}
