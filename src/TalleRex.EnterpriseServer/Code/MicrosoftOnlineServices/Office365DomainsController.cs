using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Microsoft 365 domains of a tenant. An organization's domain (its ExchangeOrganizationDomains row) is added to and
/// verified in the tenant through the provider; the row keeps the Microsoft 365 type and whether it is verified, which
/// the domain lists show.
/// </summary>
public class Office365DomainsController : MicrosoftOnlineSatelliteBase, IOffice365DomainsController
{
    public const int ErrorDomainNotFound = -2704;
    public const int ErrorDomainInUse = -2705;
    public const int ErrorNotO365Domain = -2711;

    private readonly Tasks.ITaskManager _taskManager;

    public Office365DomainsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager) : base(db, security, orgs)
    {
        _taskManager = taskManager;
    }

    /// <summary>The organization's domain row and name; throws when the domain is not the organization's.</summary>
    private (ExchangeOrganizationDomainsEntity Row, string Name) OrgDomain(int itemId, int domainId)
    {
        OrgItem(itemId);
        var found = (from od in Db.ExchangeOrganizationDomains
                     join d in Db.Domains on od.DomainID equals d.DomainID
                     where od.ItemID == itemId && od.DomainID == domainId
                     select new { od, d.DomainName }).FirstOrDefault()
            ?? throw new InvalidOperationException($"Domain {domainId} is not a domain of organization {itemId}.");
        return (found.od, found.DomainName);
    }

    private static ResultObject Failed(string code, Exception? ex = null)
    {
        var result = new ResultObject { IsSuccess = false };
        result.AddError(code, ex);
        return result;
    }

    public O365DomainInfoResult AddO365Domain(int itemId, int domainId)
    {
        var (row, name) = OrgDomain(itemId, domainId);
        using (_taskManager.StartTask(AuditSource, "ADD_O365_DOMAIN", name))
        {
            var result = Proxy(itemId).AddO365Domain(O365Settings(itemId), name);
            if (result?.IsSuccess == true)
            {
                row.MosDomainType = (int)(result.Value?.Authentication ?? MosDomainTypes.Managed);
                row.MosIsVerified = result.Value?.Status ?? false;
                Db.SaveChanges();
            }
            return result ?? new O365DomainInfoResult { IsSuccess = false };
        }
    }

    /// <summary>The type is the panel's record of how the tenant treats the domain.</summary>
    public ResultObject ChangeO365DomainType(int itemId, int domainId, MosDomainTypes type)
    {
        var (row, name) = OrgDomain(itemId, domainId);
        if (Proxy(itemId).GetO365Domain(O365Settings(itemId), name) == null)
            return Failed("O365_DOMAIN_NOT_FOUND");
        row.MosDomainType = (int)type;
        Db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "CHANGE_O365_DOMAIN_TYPE", name, $"ItemId: {itemId}, Type: {type}");
        return new ResultObject { IsSuccess = true };
    }

    public O365DomainInfo GetO365Domain(int itemId, int domainId)
    {
        var (row, name) = OrgDomain(itemId, domainId);
        var info = Proxy(itemId).GetO365Domain(O365Settings(itemId), name);
        if (info != null && row.MosIsVerified != info.Status)
        {
            row.MosIsVerified = info.Status;
            Db.SaveChanges();
        }
        return info!;
    }

    /// <summary>
    /// The domains of a tenant named by its id: through an organization joined to it that the caller reaches, or, for
    /// an administrator, through the first Microsoft Online service (a tenant not yet joined).
    /// </summary>
    public List<O365DomainInfo> GetO365AllTenantDomainsByTenantId(string tenantId)
    {
        if (!Guid.TryParse(tenantId, out var tenant))
            throw new ArgumentException("A tenant is named by its id.", nameof(tenantId));
        var text = tenant.ToString();
        var candidates = Db.ExchangeOrganizationSettings
            .Where(s => s.SettingsName == OrganizationController.O365SettingsName && s.Xml != null && s.Xml.Contains(text))
            .Select(s => s.ItemID).ToList();
        foreach (var itemId in candidates)
        {
            try
            {
                var settings = O365Settings(itemId);
                if (settings.TenantId == tenant)
                    return Proxy(itemId).GetO365AllTenantDomains(settings)?.ToList() ?? new();
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
        if (!Security.IsAdministrator)
            throw new UnauthorizedAccessException($"The signed-in user may not access tenant {tenantId}.");
        var serviceId = (from s in Db.Services
                         join p in Db.Providers on s.ProviderID equals p.ProviderID
                         join g in Db.ResourceGroups on p.GroupID equals g.GroupID
                         where g.GroupName == ResourceGroups.MicrosoftOnlineServices
                         orderby s.ServiceID
                         select s.ServiceID).FirstOrDefault();
        if (serviceId == 0)
            throw new InvalidOperationException("No Microsoft Online service is set up.");
        var proxy = ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(Db, serviceId);
        return proxy.GetO365AllTenantDomains(new TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings { TenantId = tenant })?.ToList() ?? new();
    }

    public O365DomainInfo GetO365DefaultDomain(int itemId)
    {
        var domains = Proxy(itemId).GetO365AllTenantDomains(O365Settings(itemId)) ?? [];
        return domains.FirstOrDefault(d => d.IsDefault) ?? domains.FirstOrDefault(d => d.IsInitial)!;
    }

    public List<DnsRecord> GetO365DomainDnsRecords(int itemId, int domainId)
    {
        var (_, name) = OrgDomain(itemId, domainId);
        return Proxy(itemId).GetO365DomainDnsRecords(name, O365Settings(itemId))?.ToList() ?? new();
    }

    public O365DomainVerificationDns GetO365DomainVerificationDns(int itemId, int domainId)
    {
        var (_, name) = OrgDomain(itemId, domainId);
        return Proxy(itemId).GetO365DomainVerificationDns(O365Settings(itemId), name);
    }

    public ResultObject VerifyO365Domain(int itemId, int domainId)
    {
        var (row, name) = OrgDomain(itemId, domainId);
        using (_taskManager.StartTask(AuditSource, "VERIFY_O365_DOMAIN", name))
        {
            var result = Proxy(itemId).VerifyO365Domain(O365Settings(itemId), name);
            if (result?.IsSuccess == true)
            {
                row.MosIsVerified = true;
                Db.SaveChanges();
            }
            return result ?? Failed("O365_DOMAIN_VERIFY");
        }
    }

    public IList<O365DomainDependencyInfo> GetO365DomainDependencies(int itemId, int domainId)
    {
        var (_, name) = OrgDomain(itemId, domainId);
        return Proxy(itemId).GetO365DomainDependencies(O365Settings(itemId), name) ?? new List<O365DomainDependencyInfo>();
    }

    /// <summary>Refused while a Microsoft 365 account of the organization signs in with the domain.</summary>
    public ResultObject RemoveO365Domain(int itemId, int domainId)
    {
        var (row, name) = OrgDomain(itemId, domainId);
        var suffix = "@" + name.ToLowerInvariant();
        if (Db.ExchangeAccounts.Any(a => a.ItemID == itemId && a.IsO365Account && a.UserPrincipalName != null
            && a.UserPrincipalName.ToLower().EndsWith(suffix)))
            return Failed("O365_DOMAIN_IN_USE");
        using (_taskManager.StartTask(AuditSource, "REMOVE_O365_DOMAIN", name))
        {
            var result = Proxy(itemId).RemoveO365Domain(O365Settings(itemId), name);
            if (result?.IsSuccess == true)
            {
                row.MosDomainType = (int)MosDomainTypes.NotSet;
                row.MosIsVerified = false;
                Db.SaveChanges();
            }
            return result ?? Failed("O365_DOMAIN_REMOVE");
        }
    }

    /// <summary>The organization's domain rows take the type and verification that the tenant reports.</summary>
    public ResultObject SyncOrgDomainsWithO365Domains(int itemId)
    {
        OrgItem(itemId);
        var tenantDomains = (Proxy(itemId).GetO365AllTenantDomains(O365Settings(itemId)) ?? [])
            .Where(d => !string.IsNullOrEmpty(d.Name))
            .GroupBy(d => d.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        var rows = (from od in Db.ExchangeOrganizationDomains
                    join d in Db.Domains on od.DomainID equals d.DomainID
                    where od.ItemID == itemId
                    select new { od, d.DomainName }).ToList();
        var result = new ResultObject { IsSuccess = true };
        foreach (var r in rows)
        {
            if (tenantDomains.TryGetValue(r.DomainName, out var info))
            {
                r.od.MosDomainType = (int)info.Authentication;
                r.od.MosIsVerified = info.Status;
                result.InfoMessages.Add(r.DomainName);
            }
            else
            {
                r.od.MosDomainType = (int)MosDomainTypes.NotSet;
                r.od.MosIsVerified = false;
            }
        }
        Db.SaveChanges();
        return result;
    }

    /// <summary>1 when the domain is in the tenant and verified, 0 when not; a negative code when it is not the organization's.</summary>
    public int IsO365Domain(int itemId, int domainId)
    {
        OrgItem(itemId);
        var row = Db.ExchangeOrganizationDomains.FirstOrDefault(o => o.ItemID == itemId && o.DomainID == domainId);
        if (row == null)
            return ErrorDomainNotFound;
        return row.MosIsVerified && row.MosDomainType != (int)MosDomainTypes.NotSet ? 1 : 0;
    }

    public bool IsAccountUseO365Domain(int itemId, string userPrincipalName)
    {
        OrgItem(itemId);
        var domain = (userPrincipalName ?? "").Split('@').LastOrDefault();
        if (string.IsNullOrEmpty(domain) || !userPrincipalName!.Contains('@'))
            return false;
        return (from od in Db.ExchangeOrganizationDomains
                join d in Db.Domains on od.DomainID equals d.DomainID
                where od.ItemID == itemId && d.DomainName.ToLower() == domain.ToLower()
                select od).Any(od => od.MosIsVerified && od.MosDomainType != (int)MosDomainTypes.NotSet);
    }

    /// <summary>Added to the tenant where missing, then verified (the verification records must be in the zone).</summary>
    public ResultObject AutoVerifyO365Domain(int itemId, int domainId)
    {
        var (_, name) = OrgDomain(itemId, domainId);
        var info = Proxy(itemId).GetO365Domain(O365Settings(itemId), name);
        if (info == null)
        {
            var added = AddO365Domain(itemId, domainId);
            if (!added.IsSuccess)
                return added;
        }
        else if (info.Status)
        {
            var (row, _) = OrgDomain(itemId, domainId);
            row.MosIsVerified = true;
            Db.SaveChanges();
            return new ResultObject { IsSuccess = true };
        }
        return VerifyO365Domain(itemId, domainId);
    }

    /// <summary>
    /// A record of the Microsoft 365 set of a domain by its full name: the organization domain that the name ends in,
    /// among those the caller reaches, asked of its tenant. Null when no such domain or record is found.
    /// </summary>
    public DnsRecord? GetOffice365DomainDnsRecord(string domain, DnsRecordType dnsRecordType)
    {
        if (string.IsNullOrWhiteSpace(domain))
            return null;
        var name = domain.Trim().TrimEnd('.').ToLowerInvariant();
        var rows = (from od in Db.ExchangeOrganizationDomains
                    join d in Db.Domains on od.DomainID equals d.DomainID
                    where od.MosDomainType != (int)MosDomainTypes.NotSet
                    select new { od.ItemID, d.DomainName }).ToList()
            .Where(r => name == r.DomainName.ToLowerInvariant() || name.EndsWith("." + r.DomainName.ToLowerInvariant()))
            .OrderByDescending(r => r.DomainName.Length);
        foreach (var r in rows)
        {
            List<DnsRecord> records;
            try
            {
                records = Proxy(r.ItemID).GetO365DomainDnsRecords(r.DomainName, O365Settings(r.ItemID))?.ToList() ?? new();
            }
            catch (UnauthorizedAccessException)
            {
                continue;
            }
            var match = records.FirstOrDefault(x => x.RecordType == dnsRecordType && FullName(x.RecordName, r.DomainName) == name);
            if (match != null)
                return match;
        }
        return null;
    }

    private static string FullName(string? recordName, string domain)
    {
        var n = (recordName ?? "").Trim().TrimEnd('.').ToLowerInvariant();
        var d = domain.ToLowerInvariant();
        if (n == "" || n == "@")
            return d;
        return n == d || n.EndsWith("." + d) ? n : n + "." + d;
    }
}
