using System;

namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A domain of a hosting space: its DNS zone, mail domain, web site, email security and registration
/// details, and the per-domain switches of the ConnectWise DNS checks.
/// </summary>
public class DomainInfo
{
    public int DomainId { get; set; }
    public string DomainName { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public int UserId { get; set; }
    public string UserName { get; set; }
    public int ServerId { get; set; }
    public string ServerName { get; set; }
    public int ZoneItemId { get; set; }
    public bool DnsEnabled { get; set; }
    public bool DnsValid { get; set; }
    public string DnsToolTip { get; set; }
    public string MxTooltip { get; set; }
    public bool MxValid { get; set; }
    public int MailDomainId { get; set; }
    public string MailDomainName { get; set; }
    public int? WebSiteId { get; set; }
    public string WebSiteName { get; set; }
    public bool IsDomainPointer { get; set; }
    public bool IsSubDomain { get; set; }
    public bool IsInstantAlias { get; set; }
    public int? InstantAliasId { get; set; }
    public string InstantAliasName { get; set; }
    public bool IsLocalRegistration { get; set; }
    public string RegistrarName { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public DateTime? LastUpdateDate { get; set; }
    public bool RenewExpired { get; set; }
    public DomainStatus Status { get; set; }
    public int? ItemTypeId { get; set; }
    public int? ItemId { get; set; }
    public int DomainTypeId { get; set; }
    public int? MosDomainType { get; set; }
    public bool MosIsVerified { get; set; }
    public bool Security { get; set; }
    public bool HostingAllowed { get; set; }
    public bool EmailSecurity { get; set; }
    public int EmailSecurityRouteId { get; set; }
    public string EmailSecurityAdminContact { get; set; }
    public string EmailSecurityEmail { get; set; }
    public string EmailSecurityPassword { get; set; }
    public bool ExcludeDomainFromDmarcAutoCorrection { get; set; }
    public bool IsUseForInstanceAliasHostnames { get; set; }
    public bool AllowHypervHostnames { get; set; }
    public bool AllowHypervForAllCustomers { get; set; }
    public bool IsDisableExpirationNotifications { get; set; }
    public bool CwDisableTicketCreationDkimDnsMissing { get; set; }
    public bool CwDisableTicketCreationSpfDnsMissing { get; set; }
    public bool CwDisableTicketCreationDmarcDnsMissing { get; set; }
    public bool CwDisableTicketCreationDkimSignatureNotConfigured { get; set; }
    public bool CwDisableTicketCreationDmarcRecordIsNonCompliant { get; set; }
}
