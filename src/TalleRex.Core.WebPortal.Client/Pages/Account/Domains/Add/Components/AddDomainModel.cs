/*
 * Holds the form state for adding a domain: the name, its type, the hostname and assignment
 * options, email security details and per-check ticket suppression flags. Every member is a plain
 * settable property, and the validation rules sit as attributes on DomainName.
 */
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components;

public class AddDomainModel
{
    /// <summary>
    /// DomainName is the only property carrying validation attributes, so the other fields accept
    /// any value, including null strings and unset nullable ids.
    /// </summary>
    [LocRequired]
    [ValidateDomain]
    public string DomainName { get; set; }
    
    /// <summary>
    /// Nullable, so the form can hold a state where no domain type has been chosen yet.
    /// </summary>
    public DomainType? DomainType { get; set; }
    
    public bool AllowSubDomains { get; set; }
    
    public bool AllowInstanceAliasHostnames { get; set; }
    
    public bool AllowHypervHostnames { get; set; }
    
    public bool AllowHypervForAllCustomers { get; set; }
    
    public bool IsDisableExpirationNotifications { get; set; }
    
    public bool EnableDns { get; set; }
    
    public bool CreateWebSite { get; set; }
    
    public string WebSiteHostName { get; set; }
    
    public bool AgreeLetsEncrypt { get; set; }
    
    public bool AssignToWebSite { get; set; }
    
    /// <summary>
    /// Stays null until a website is picked; AssignToWebSite is a separate flag and is not tied to
    /// this id here.
    /// </summary>
    public int? SelectedWebSiteId { get; set; }
    
    public bool AssignToMailDomain { get; set; }
    
    public int? SelectedMailDomainId { get; set; }
    
    public bool AssignInstantAlias { get; set; }
    
    public int? SelectedInstantAliasId { get; set; }
    
    public bool EnableEmailSecurity { get; set; }
    
    public int? EmailSecurityRouteId { get; set; }
    
    public string EmailSecurityEmail { get; set; }
    
    public string EmailSecurityAdminContact { get; set; }
    
    public string EmailSecurityPassword { get; set; }
    
    public bool  ExcludeDomainFromDmarcAutoCorrection { get; set; }
    
    public bool CwDisableTicketCreationDkimDnsMissing { get; set; }
    
    public bool CwDisableTicketCreationSpfDnsMissing { get; set; }
    
    public bool CwDisableTicketCreationDmarcDnsMissing { get; set; }
    
    public bool CwDisableTicketCreationDkimSignatureNotConfigured { get; set; }

    public bool CwDisableTicketCreationDmarcRecordIsNonCompliant { get; set; }
}
