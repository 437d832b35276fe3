/*
 * Input for adding a domain: type, name and host name, plus flags for web site and SSL, DNS zone,
 * subdomains, expiration notices, alias and Hyper-V host names, DMARC auto-correction and ticket
 * creation.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class AddDomainUi
{
    public DomainType      DomainType                                    { get; set; }
    public string          DomainName                                    { get; set; } = string.Empty;
    public string          HostName                                      { get; set; } = string.Empty;
    public bool            CreateWebSite                                 { get; set; } 
    public bool            EnableSslForWebSite                           { get; set; } 
    /// <summary>
    /// PointWebSiteId and PointMailDomainId are plain ints, so they hold 0 when no target is
    /// chosen.
    /// </summary>
    public int             PointWebSiteId                                { get; set; } 
    public int             PointMailDomainId                             { get; set; } 
    public bool            CreateDnsZone                                 { get; set; } 
    public bool            AllowSubDomains                               { get; set; } 
    /// <summary>
    /// DomainUi and AddDomainWithProvisioningModelUi use IsDisableExpirationNotifications and
    /// AllowInstanceAliasHostnames for the flags named here IsExpirationNotificationsDisabled and
    /// IsUseForInstanceAliasHostnames.
    /// </summary>
    public bool            IsExpirationNotificationsDisabled             { get; set; } 
    public bool            IsUseForInstanceAliasHostnames                { get; set; }
    public bool            AllowHypervHostnames                          { get; set; } 
    public bool            AllowHypervForAllCustomers                    { get; set; } 
    public bool            ExcludeDomainFromDmarcAutoCorrection          { get; set; } 
    /// <summary>
    /// The five CwDisableTicketCreation flags also appear with the same names on DomainUi and
    /// AddDomainWithProvisioningModelUi.
    /// </summary>
    public bool            CwDisableTicketCreationDkimDnsMissing         { get; set; } 
    public bool            CwDisableTicketCreationSpfDnsMissing          { get; set; } 
    public bool            CwDisableTicketCreationDmarcDnsMissing        { get; set; } 
    public bool            CwDisableTicketCreationDkimSignatureNotConfigured { get; set; }
    public bool            CwDisableTicketCreationDmarcRecordIsNonCompliant  { get; set; }
}
