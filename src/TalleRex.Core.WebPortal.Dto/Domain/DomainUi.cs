/*
 * Full view of one domain for the portal: DNS and MX validity with tooltip texts, domain kind
 * flags, email security settings, links to a mail domain, web site, server, instant alias, owning
 * user and package, registrar and date data, hosting and host name permissions, status and the
 * ticket creation switches. Most links are a nullable id beside a nullable display name, so a
 * missing link leaves both null. The permission and ticket creation flags have counterparts in
 * AddDomainUi and AddDomainWithProvisioningModelUi.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Domain;

public class DomainUi
{
    public int         Id                                            { get; set; }
    public string?     Name                                          { get; set; }
    /// <summary>
    /// DnsEnabled and DnsValid are independent flags, with DnsTooltip as free text next to them;
    /// MxValid and MxTooltip form the same pair for MX.
    /// </summary>
    public bool        DnsEnabled                                    { get; set; }
    public bool        DnsValid                                      { get; set; }
    public string?     DnsTooltip                                    { get; set; }
    /// <summary>
    /// ZoneItemId is nullable, so a domain without a zone item carries null here.
    /// </summary>
    public int?        ZoneItemId                                    { get; set; }
    public string?     MxTooltip                                     { get; set; }
    public bool        MxValid                                       { get; set; }
    /// <summary>
    /// IsDomainPointer, IsSubDomain, IsInstantAlias and IsRegistered are separate flags, and
    /// nothing in this class keeps them exclusive.
    /// </summary>
    public bool        IsDomainPointer                               { get; set; }
    public bool        IsSubDomain                                   { get; set; }
    public bool        IsInstantAlias                                { get; set; }
    public bool        IsRegistered                                  { get; set; }
    public bool        IsEnabledEmailSecurity                        { get; set; }
    public int?        EmailSecurityRouteId                          { get; set; }
    public string?     EmailSecurityAdminContact                     { get; set; }
    public string?     EmailSecurityEmail                            { get; set; }
    /// <summary>
    /// Only the email security password carries WriteOnlySecret; the route id, admin contact and
    /// email fields have no such attribute.
    /// </summary>
    [WriteOnlySecret]
    public string?     EmailSecurityPassword                         { get; set; }
    public bool        ExcludeDomainFromDmarcAutoCorrection          { get; set; } 
    public int?        MailDomainId                                  { get; set; }
    public string?     MailDomainName                                { get; set; }
    public int?        WebSiteId                                     { get; set; }
    public string?     WebSiteName                                   { get; set; }
    public int?        ServerId                                      { get; set; }
    public string?     ServerName                                    { get; set; }
    /// <summary>
    /// MosDomainType is a nullable int here, whereas O365DomainUi declares a property of the same
    /// name with the MosDomainType enum.
    /// </summary>
    public int?        MosDomainType                                 { get; set; }
    public bool        Security                                      { get; set; }
    public int?        ItemTypeId                                    { get; set; }
    public int?        ItemId                                        { get; set; }
    public int?        InstantAliasId                                { get; set; }
    public string?     InstantAliasName                              { get; set; }
    public string?     RegistrarName                                 { get; set; }
    /// <summary>
    /// ExpirationDate and LastUpdateDate are nullable, so either may be absent for a domain.
    /// </summary>
    public DateTime?   ExpirationDate                                { get; set; }
    public DateTime?   LastUpdateDate                                { get; set; }
    public bool        HostingAllowed                                { get; set; }
    /// <summary>
    /// AllowInstanceAliasHostnames, AllowHypervHostnames and AllowHypervForAllCustomers use the
    /// same names as in AddDomainWithProvisioningModelUi.
    /// </summary>
    public bool        AllowInstanceAliasHostnames                   { get; set; }
    public bool        AllowHypervHostnames                          { get; set; }
    public bool        AllowHypervForAllCustomers                    { get; set; }
    public bool        IsDisableExpirationNotifications              { get; set; }
    public int?        UserId                                        { get; set; }
    public string?     UserName                                      { get; set; }
    public int?        PackageId                                     { get; set; }
    public string?     PackageName                                   { get; set; }
    /// <summary>
    /// Status is a non-nullable DomainStatusUi, so an unset value is the enum's zero value.
    /// </summary>
    public DomainStatusUi Status                                     { get; set; }
    public bool        CwDisableTicketCreationDkimDnsMissing         { get; set; } 
    public bool        CwDisableTicketCreationSpfDnsMissing          { get; set; } 
    public bool        CwDisableTicketCreationDmarcDnsMissing        { get; set; } 
    public bool        CwDisableTicketCreationDkimSignatureNotConfigured { get; set; }
    public bool        CwDisableTicketCreationDmarcRecordIsNonCompliant  { get; set; }
}
