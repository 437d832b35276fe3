/*
 * Input for adding a domain together with optional provisioning: DNS, a web site with SSL,
 * assignment to an existing web site, mail domain or instant alias, email security with route,
 * email, admin contact and password, and the same permission, DMARC and ticket creation flags as
 * AddDomainUi.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class AddDomainWithProvisioningModelUi
{
    /// <summary>
    /// DomainType is nullable here, unlike in AddDomainUi, so an unset type can be told apart from
    /// the enum's default value.
    /// </summary>
    public DomainType? DomainType { get; set; }
    public string DomainName { get; set; } = string.Empty;
    public bool AllowSubDomains { get; set; }
    public bool AllowInstanceAliasHostnames { get; set; }
    public bool AllowHypervHostnames { get; set; }
    public bool AllowHypervForAllCustomers { get; set; }
    public bool IsDisableExpirationNotifications { get; set; }
    public bool EnableDns { get; set; }
    public bool CreateWebSite { get; set; }
    public bool EnableSslForWebSite { get; set; }
    public string WebSiteHostName { get; set; } = string.Empty;
    public bool AssignToWebSite { get; set; }
    /// <summary>
    /// The selected ids are nullable and sit beside their flags: AssignToWebSite with
    /// SelectedWebSiteId and AssignInstantAlias with SelectedInstantAliasId.
    /// </summary>
    public int? SelectedWebSiteId { get; set; }
    public int? SelectedMailDomainId { get; set; }
    public bool AssignInstantAlias { get; set; }
    public int? SelectedInstantAliasId { get; set; }
    public bool EnableEmailSecurity { get; set; }
    public int? EmailSecurityRouteId { get; set; }
    public string EmailSecurityEmail { get; set; } = string.Empty;
    public string EmailSecurityAdminContact { get; set; } = string.Empty;
    /// <summary>
    /// EmailSecurityPassword is a plain string defaulting to empty here, while DomainUi marks its
    /// matching property with WriteOnlySecret.
    /// </summary>
    public string EmailSecurityPassword { get; set; } = string.Empty;
    public bool ExcludeDomainFromDmarcAutoCorrection { get; set; } 
    public bool CwDisableTicketCreationDkimDnsMissing { get; set; } 
    public bool CwDisableTicketCreationSpfDnsMissing { get; set; } 
    public bool CwDisableTicketCreationDmarcDnsMissing { get; set; } 
    public bool CwDisableTicketCreationDkimSignatureNotConfigured { get; set; }
    public bool CwDisableTicketCreationDmarcRecordIsNonCompliant { get; set; }
}
