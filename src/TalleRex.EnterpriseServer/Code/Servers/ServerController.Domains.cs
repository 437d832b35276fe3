using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainLookup;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// The global DNS records of servers, services and spaces, and the domains of a space. A domain is reached through
/// its space's owner (<see cref="Common.SecurityContext.CanAccessUser"/>): reads of what the caller may not reach
/// throw, changes answer a negative code (<see cref="DomainErrors"/>) that the portal turns into an API error. The
/// zones on the DNS provider are in ServerController.Dns.cs.
/// </summary>
public partial class ServerController
{
    /// <summary>The negative results of the domain and DNS members.</summary>
    internal static class DomainErrors
    {
        public const int AccessDenied = -55;
        public const int PackageNotFound = -300;
        public const int DomainNotFound = -500;
        public const int DomainsQuotaLimit = -501;
        public const int DomainExists = -502;
        public const int SubDomainsQuotaLimit = -503;
        public const int PointersQuotaLimit = -504;
        public const int InvalidDomainName = -505;
        public const int DomainInUse = -506;
        public const int HasSubDomains = -507;
        public const int NoDnsService = -508;
        public const int ZoneNotEnabled = -509;
        public const int ParentDomainNotFound = -510;
        public const int NotForInstantAlias = -511;
        public const int RecordNotFound = -512;
        public const int RecordInvalid = -513;
        /// <summary>The portal shows -514 and -515 as warnings.</summary>
        public const int ZoneRecordExists = -514;
        public const int CnameConflict = -515;
    }

    private const string DomainsQuota = "OS.Domains";
    private const string SubDomainsQuota = "OS.SubDomains";
    private const string DomainPointersQuota = "OS.DomainPointers";
    private const string DnsGroupName = "DNS";

    /// <summary>Host names as DNS takes them (letters, digits, hyphens; IDN names in their xn-- form).</summary>
    private static readonly Regex DomainNamePattern =
        new(@"^(?=.{1,253}$)([a-z0-9_]([a-z0-9_-]{0,61}[a-z0-9])?\.)+[a-z0-9]([a-z0-9-]{0,61}[a-z0-9])$", RegexOptions.Compiled);

    #region Access

    private PackagesEntity? FindDomainPackage(int packageId) => _db.Packages.FirstOrDefault(p => p.PackageID == packageId);

    /// <summary>The space, or null when there is none; throws when the caller may not reach its owner.</summary>
    private PackagesEntity? ReadDomainPackage(int packageId)
    {
        var package = FindDomainPackage(packageId);
        if (package != null)
            _security.CheckUserAccess(_db, package.UserID);
        return package;
    }

    /// <summary>The domain, or null when there is none; throws when the caller may not reach its space.</summary>
    private DomainsEntity? ReadDomainEntity(int domainId)
    {
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId);
        if (domain != null)
            ReadDomainPackage(domain.PackageID);
        return domain;
    }

    /// <summary>0 and the domain when the caller may change it, else the error code.</summary>
    private int DomainForChange(int domainId, out DomainsEntity domain)
    {
        domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId)!;
        if (domain == null)
            return DomainErrors.DomainNotFound;
        var package = FindDomainPackage(domain.PackageID);
        if (package == null)
            return DomainErrors.PackageNotFound;
        return _security.CanAccessUser(_db, package.UserID) ? 0 : DomainErrors.AccessDenied;
    }

    /// <summary>The space and the spaces nested below it.</summary>
    private List<int> DomainPackageTree(int packageId) => Packages.PackageController.NestedPackageIds(_db, packageId);

    /// <summary>The spaces above the space, nearest first.</summary>
    private List<int> DomainParentPackages(int packageId)
    {
        var result = new List<int>();
        var parent = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.ParentPackageID).FirstOrDefault();
        while (parent is int id && !result.Contains(id) && result.Count < 64)
        {
            result.Add(id);
            parent = _db.Packages.Where(p => p.PackageID == id).Select(p => p.ParentPackageID).FirstOrDefault();
        }
        return result;
    }

    #endregion

    #region Global DNS records

    private IQueryable<GlobalDnsRecordsEntity> GlobalRecordsQuery(int? serviceId = null, int? serverId = null, int? packageId = null, int? groupId = null)
    {
        var query = _db.GlobalDnsRecords.AsQueryable();
        if (serviceId != null)
            query = query.Where(r => r.ServiceID == serviceId);
        if (serverId != null)
            query = query.Where(r => r.ServerID == serverId);
        if (packageId != null)
            query = query.Where(r => r.PackageID == packageId);
        if (groupId != null)
        {
            // The records of the services whose provider is of the group.
            var services = _db.Services.Join(_db.Providers, s => s.ProviderID, p => (int?)p.ProviderID, (s, p) => new { s.ServiceID, p.GroupID })
                .Where(x => x.GroupID == groupId).Select(x => (int?)x.ServiceID);
            query = query.Where(r => services.Contains(r.ServiceID));
        }
        return query.OrderBy(r => r.RecordType).ThenBy(r => r.RecordName);
    }

    /// <summary>
    /// The external IPs of the addresses that records point at.
    /// </summary>
    private Dictionary<int, string> GlobalRecordAddresses(IEnumerable<GlobalDnsRecordsEntity> records)
    {
        var ids = records.Where(r => r.IPAddressID != null).Select(r => r.IPAddressID!.Value).Distinct().ToList();
        if (ids.Count == 0)
            return new();
        return _db.Set<IPAddressesEntity>().Where(a => ids.Contains(a.AddressID))
            .Select(a => new { a.AddressID, Ip = a.ExternalIP }).ToList()
            .ToDictionary(a => a.AddressID, a => a.Ip);
    }

    private List<GlobalDnsRecord> ToGlobalRecords(List<GlobalDnsRecordsEntity> records)
    {
        var addresses = GlobalRecordAddresses(records);
        return records.Select(r => new GlobalDnsRecord
        {
            RecordId = r.RecordID,
            RecordType = r.RecordType,
            RecordName = r.RecordName ?? "",
            RecordData = r.IPAddressID is int a && addresses.TryGetValue(a, out var ip) && string.IsNullOrEmpty(r.RecordData) ? ip : r.RecordData ?? "",
            MxPriority = r.MXPriority,
            SrvPriority = r.SrvPriority ?? 0,
            SrvWeight = r.SrvWeight ?? 0,
            SrvPort = r.SrvPort ?? 0,
            IpAddressId = r.IPAddressID ?? 0,
            ServiceId = r.ServiceID ?? 0,
            ServerId = r.ServerID ?? 0,
            PackageId = r.PackageID ?? 0,
        }).ToList();
    }

    private List<GlobalDnsRecord> ReadGlobalRecords(IQueryable<GlobalDnsRecordsEntity> query) => ToGlobalRecords(query.ToList());

    private DataSet GlobalRecordsDataSet(List<GlobalDnsRecord> records)
    {
        var table = new DataTable("GlobalDnsRecords");
        table.Columns.Add("RecordID", typeof(int));
        table.Columns.Add("RecordType", typeof(string));
        table.Columns.Add("RecordName", typeof(string));
        table.Columns.Add("RecordData", typeof(string));
        table.Columns.Add("FullRecordData", typeof(string));
        table.Columns.Add("MXPriority", typeof(int));
        table.Columns.Add("SrvPriority", typeof(int));
        table.Columns.Add("SrvWeight", typeof(int));
        table.Columns.Add("SrvPort", typeof(int));
        table.Columns.Add("IPAddressID", typeof(int));
        table.Columns.Add("ServiceID", typeof(int));
        table.Columns.Add("ServerID", typeof(int));
        table.Columns.Add("PackageID", typeof(int));
        foreach (var r in records)
        {
            var full = r.RecordType switch
            {
                "MX" => $"{r.MxPriority} {r.RecordData}",
                "SRV" => $"{r.SrvPriority} {r.SrvWeight} {r.SrvPort} {r.RecordData}",
                _ => r.RecordData,
            };
            table.Rows.Add(r.RecordId, r.RecordType, r.RecordName, r.RecordData, full, r.MxPriority, r.SrvPriority, r.SrvWeight,
                r.SrvPort, r.IpAddressId, r.ServiceId, r.ServerId, r.PackageId);
        }
        var set = new DataSet();
        set.Tables.Add(table);
        return set;
    }

    /// <summary>Global records of servers and services are the administrator's; a space's, whoever reaches the space.</summary>
    private int CheckGlobalRecordOwner(int serviceId, int serverId, int packageId)
    {
        if (packageId > 0)
        {
            var package = FindDomainPackage(packageId);
            if (package == null)
                return DomainErrors.PackageNotFound;
            return _security.CanAccessUser(_db, package.UserID) ? 0 : DomainErrors.AccessDenied;
        }
        if (serviceId <= 0 && serverId <= 0)
            return DomainErrors.RecordInvalid;
        return _security.IsAdministrator ? 0 : DomainErrors.AccessDenied;
    }

    public DataSet GetRawDnsRecordsByService(int serviceId) => GlobalRecordsDataSet(GetDnsRecordsByService(serviceId));

    public DataSet GetRawDnsRecordsByServer(int serverId) => GlobalRecordsDataSet(GetDnsRecordsByServer(serverId));

    public DataSet GetRawDnsRecordsByPackage(int packageId) => GlobalRecordsDataSet(GetDnsRecordsByPackage(packageId));

    public DataSet GetRawDnsRecordsByGroup(int groupId) => GlobalRecordsDataSet(GetDnsRecordsByGroup(groupId));

    public List<GlobalDnsRecord> GetDnsRecordsByService(int serviceId) => ReadGlobalRecords(GlobalRecordsQuery(serviceId: serviceId));

    public List<GlobalDnsRecord> GetDnsRecordsByServer(int serverId) => ReadGlobalRecords(GlobalRecordsQuery(serverId: serverId));

    public List<GlobalDnsRecord> GetDnsRecordsByPackage(int packageId)
    {
        if (ReadDomainPackage(packageId) == null)
            return new();
        return ReadGlobalRecords(GlobalRecordsQuery(packageId: packageId));
    }

    public List<GlobalDnsRecord> GetDnsRecordsByGroup(int groupId) => ReadGlobalRecords(GlobalRecordsQuery(groupId: groupId));

    public GlobalDnsRecord GetDnsRecord(int recordId)
    {
        var record = _db.GlobalDnsRecords.FirstOrDefault(r => r.RecordID == recordId);
        if (record == null)
            return null!;
        if (record.PackageID is int packageId)
            ReadDomainPackage(packageId);
        return ToGlobalRecords(new List<GlobalDnsRecordsEntity> { record })[0];
    }

    public int AddDnsRecord(GlobalDnsRecord record)
    {
        if (record == null || !Enum.TryParse<DnsRecordType>(record.RecordType, true, out _))
            return DomainErrors.RecordInvalid;
        var check = CheckGlobalRecordOwner(record.ServiceId, record.ServerId, record.PackageId);
        if (check < 0)
            return check;
        var entity = new GlobalDnsRecordsEntity();
        FillGlobalRecord(entity, record);
        _db.GlobalDnsRecords.Add(entity);
        _db.SaveChanges();
        return entity.RecordID;
    }

    public int UpdateDnsRecord(GlobalDnsRecord record)
    {
        if (record == null || !Enum.TryParse<DnsRecordType>(record.RecordType, true, out _))
            return DomainErrors.RecordInvalid;
        var entity = _db.GlobalDnsRecords.FirstOrDefault(r => r.RecordID == record.RecordId);
        if (entity == null)
            return DomainErrors.RecordNotFound;
        // The record stays with its owner; the caller must reach it.
        var check = CheckGlobalRecordOwner(entity.ServiceID ?? 0, entity.ServerID ?? 0, entity.PackageID ?? 0);
        if (check < 0)
            return check;
        record.ServiceId = entity.ServiceID ?? 0;
        record.ServerId = entity.ServerID ?? 0;
        record.PackageId = entity.PackageID ?? 0;
        FillGlobalRecord(entity, record);
        _db.SaveChanges();
        return 0;
    }

    public int DeleteDnsRecord(int recordId)
    {
        var entity = _db.GlobalDnsRecords.FirstOrDefault(r => r.RecordID == recordId);
        if (entity == null)
            return DomainErrors.RecordNotFound;
        var check = CheckGlobalRecordOwner(entity.ServiceID ?? 0, entity.ServerID ?? 0, entity.PackageID ?? 0);
        if (check < 0)
            return check;
        _db.GlobalDnsRecords.Remove(entity);
        _db.SaveChanges();
        return 0;
    }

    private static void FillGlobalRecord(GlobalDnsRecordsEntity entity, GlobalDnsRecord record)
    {
        entity.RecordType = Enum.Parse<DnsRecordType>(record.RecordType, true).ToString();
        entity.RecordName = (record.RecordName ?? "").Trim();
        entity.RecordData = (record.RecordData ?? "").Trim();
        entity.MXPriority = record.MxPriority;
        entity.SrvPriority = record.SrvPriority;
        entity.SrvWeight = record.SrvWeight;
        entity.SrvPort = record.SrvPort;
        entity.IPAddressID = record.IpAddressId > 0 ? record.IpAddressId : null;
        // One owner: the space, else the service, else the server.
        entity.PackageID = record.PackageId > 0 ? record.PackageId : null;
        entity.ServiceID = entity.PackageID == null && record.ServiceId > 0 ? record.ServiceId : null;
        entity.ServerID = entity.PackageID == null && entity.ServiceID == null && record.ServerId > 0 ? record.ServerId : null;
    }

    #endregion

    #region Domains: reading

    private List<DomainInfo> ToDomainInfos(IEnumerable<DomainsEntity> source)
    {
        var domains = source.ToList();
        if (domains.Count == 0)
            return new();
        var domainIds = domains.Select(d => d.DomainID).ToList();
        var packageIds = domains.Select(d => d.PackageID).Distinct().ToList();
        var packages = _db.Packages.Where(p => packageIds.Contains(p.PackageID))
            .Select(p => new { p.PackageID, p.PackageName, p.UserID, p.ServerID }).ToDictionary(p => p.PackageID);
        var userIds = packages.Values.Select(p => p.UserID).Distinct().ToList();
        var users = _db.Users.Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID, u => u.Username);
        var itemIds = domains.SelectMany(d => new[] { d.WebSiteID, d.MailDomainID, d.ZoneItemID }).Where(i => i != null).Select(i => i!.Value).Distinct().ToList();
        var items = _db.ServiceItems.Where(i => itemIds.Contains(i.ItemID)).Select(i => new { i.ItemID, i.ItemName, i.ServiceID }).ToDictionary(i => i.ItemID);
        var serviceIds = items.Values.Where(i => i.ServiceID != null).Select(i => i.ServiceID!.Value).Distinct().ToList();
        var serviceServers = _db.Services.Where(s => serviceIds.Contains(s.ServiceID)).ToDictionary(s => s.ServiceID, s => s.ServerID);
        var serverIds = serviceServers.Values.Concat(packages.Values.Where(p => p.ServerID != null).Select(p => p.ServerID!.Value)).Distinct().ToList();
        var servers = _db.Servers.Where(s => serverIds.Contains(s.ServerID)).ToDictionary(s => s.ServerID, s => s.ServerName);
        var aliasIds = domains.Where(d => d.InstantAliasId != null).Select(d => d.InstantAliasId!.Value).Distinct().ToList();
        var aliases = _db.Domains.Where(d => aliasIds.Contains(d.DomainID)).ToDictionary(d => d.DomainID, d => d.DomainName);
        var registered = _db.DomainRegistrarDomains.Where(r => r.CynedexDomainId != null && domainIds.Contains(r.CynedexDomainId.Value))
            .Select(r => r.CynedexDomainId!.Value).ToHashSet();
        var orgDomains = _db.ExchangeOrganizationDomains.Where(o => o.DomainID != null && domainIds.Contains(o.DomainID.Value))
            .Select(o => new { DomainID = o.DomainID!.Value, o.ItemID, o.DomainTypeID, o.MosDomainType, o.MosIsVerified, ItemTypeID = o.Item.ItemTypeID })
            .ToList().GroupBy(o => o.DomainID).ToDictionary(g => g.Key, g => g.First());
        var found = _db.DomainDnsRecords.Where(r => domainIds.Contains(r.DomainID)
                && (r.RecordType == (int)DnsRecordType.NS || r.RecordType == (int)DnsRecordType.MX))
            .Select(r => new { r.DomainID, r.RecordType, r.Value }).ToList();

        string? ItemName(int? id) => id is int i && items.TryGetValue(i, out var item) ? item.ItemName : null;

        return domains.Select(d =>
        {
            packages.TryGetValue(d.PackageID, out var package);
            var zoneServer = d.ZoneItemID is int z && items.TryGetValue(z, out var zone) && zone.ServiceID is int s
                && serviceServers.TryGetValue(s, out var zs) ? zs : (int?)null;
            var serverId = zoneServer ?? package?.ServerID ?? 0;
            orgDomains.TryGetValue(d.DomainID, out var org);
            var ns = found.Where(r => r.DomainID == d.DomainID && r.RecordType == (int)DnsRecordType.NS).Select(r => r.Value).ToList();
            var mx = found.Where(r => r.DomainID == d.DomainID && r.RecordType == (int)DnsRecordType.MX).Select(r => r.Value).ToList();
            return new DomainInfo
            {
                DomainId = d.DomainID,
                DomainName = d.DomainName,
                PackageId = d.PackageID,
                PackageName = package?.PackageName,
                UserId = package?.UserID ?? 0,
                UserName = package != null && users.TryGetValue(package.UserID, out var u) ? u : null,
                ServerId = serverId,
                ServerName = servers.TryGetValue(serverId, out var sn) ? sn : null,
                ZoneItemId = d.ZoneItemID ?? 0,
                DnsEnabled = d.ZoneItemID != null,
                DnsValid = ns.Count > 0,
                DnsToolTip = string.Join(", ", ns),
                MxValid = mx.Count > 0,
                MxTooltip = string.Join(", ", mx),
                MailDomainId = d.MailDomainID ?? 0,
                MailDomainName = ItemName(d.MailDomainID),
                WebSiteId = d.WebSiteID,
                WebSiteName = ItemName(d.WebSiteID),
                IsDomainPointer = d.IsDomainPointer,
                IsSubDomain = d.IsSubDomain,
                IsInstantAlias = d.IsInstantAlias,
                InstantAliasId = d.InstantAliasId,
                InstantAliasName = d.InstantAliasId is int a && aliases.TryGetValue(a, out var an) ? an : null,
                IsLocalRegistration = registered.Contains(d.DomainID),
                RegistrarName = d.RegistrarName,
                ExpirationDate = d.ExpirationDate,
                LastUpdateDate = d.LastUpdateDate,
                RenewExpired = d.ExpirationDate != null && d.ExpirationDate < DateTime.UtcNow,
                Status = Enum.IsDefined(typeof(DomainStatus), d.Status) ? (DomainStatus)d.Status : DomainStatus.None,
                ItemId = org?.ItemID,
                ItemTypeId = org?.ItemTypeID,
                DomainTypeId = org?.DomainTypeID ?? 0,
                MosDomainType = org?.MosDomainType,
                MosIsVerified = org?.MosIsVerified ?? false,
                HostingAllowed = d.HostingAllowed,
                ExcludeDomainFromDmarcAutoCorrection = d.ExcludeDomainFromDmarcAutoCorrection,
                IsUseForInstanceAliasHostnames = d.IsUseForInstanceAliasHostnames,
                AllowHypervHostnames = d.AllowHypervHostnames,
                AllowHypervForAllCustomers = d.AllowHypervForAllCustomers,
                IsDisableExpirationNotifications = d.IsDisableExpirationNotifications,
                CwDisableTicketCreationDkimDnsMissing = d.CwDisableTicketCreationDkimDnsMissing,
                CwDisableTicketCreationSpfDnsMissing = d.CwDisableTicketCreationSpfDnsMissing,
                CwDisableTicketCreationDmarcDnsMissing = d.CwDisableTicketCreationDmarcDnsMissing,
                CwDisableTicketCreationDkimSignatureNotConfigured = d.CwDisableTicketCreationDkimSignatureNotConfigured,
                CwDisableTicketCreationDmarcRecordIsNonCompliant = d.CwDisableTicketCreationDmarcRecordIsNonCompliant,
                EmailSecurity = d.EmailSecurity,
                EmailSecurityRouteId = d.EmailSecurityRouteId ?? 0,
                EmailSecurityEmail = d.EmailSecurityEmail,
                EmailSecurityAdminContact = d.EmailSecurityAdminContact,
                EmailSecurityPassword = d.EmailSecurityPassword,
            };
        }).OrderBy(d => d.DomainName).ToList();
    }

    /// <summary>The space's own domains, without pointers and instant aliases.</summary>
    private IQueryable<DomainsEntity> OwnDomains(int packageId) =>
        _db.Domains.Where(d => d.PackageID == packageId && !d.IsDomainPointer && !d.IsInstantAlias);

    /// <summary>The domains of the spaces above that let their customers make subdomains of them.</summary>
    private List<DomainsEntity> ResellerDomains(int packageId)
    {
        var parents = DomainParentPackages(packageId);
        return _db.Domains.Where(d => parents.Contains(d.PackageID) && d.HostingAllowed && !d.IsDomainPointer && !d.IsInstantAlias).ToList();
    }

    public List<DomainInfo> GetDomains(int packageId)
    {
        if (ReadDomainPackage(packageId) == null)
            return new();
        return ToDomainInfos(OwnDomains(packageId).ToList().Concat(ResellerDomains(packageId)));
    }

    public List<DomainInfo> GetMyDomains(int packageId) =>
        ReadDomainPackage(packageId) == null ? new() : ToDomainInfos(OwnDomains(packageId).ToList());

    public List<DomainInfo> GetResellerDomains(int packageId) =>
        ReadDomainPackage(packageId) == null ? new() : ToDomainInfos(ResellerDomains(packageId));

    /// <summary>The pointers of the domain: the other rows of its name in its space, each for another site.</summary>
    public List<DomainInfo> GetDomainPointers(int domainId)
    {
        var domain = ReadDomainEntity(domainId);
        if (domain == null)
            return new();
        return ToDomainInfos(_db.Domains.Where(d => d.PackageID == domain.PackageID && d.DomainName == domain.DomainName
            && d.DomainID != domainId && d.IsDomainPointer).ToList());
    }

    /// <summary>Every row of the domain's name in its space, the domain itself included.</summary>
    public List<DomainInfo> GetDomainsByDomainId(int domainId)
    {
        var domain = ReadDomainEntity(domainId);
        if (domain == null)
            return new();
        return ToDomainInfos(_db.Domains.Where(d => d.PackageID == domain.PackageID && d.DomainName == domain.DomainName).ToList());
    }

    /// <summary>Domains whose zones give instant aliases: the space's own and those of the spaces above.</summary>
    public List<DomainInfo> GetDomainsForInstantAlias(int packageId)
    {
        if (ReadDomainPackage(packageId) == null)
            return new();
        var packages = DomainParentPackages(packageId).Append(packageId).ToList();
        return ToDomainInfos(_db.Domains.Where(d => packages.Contains(d.PackageID) && d.IsUseForInstanceAliasHostnames
            && d.ZoneItemID != null && !d.IsInstantAlias).ToList());
    }

    /// <summary>Domains whose names Hyper-V machines of the space may take: its own and those above open to all customers.</summary>
    public List<DomainInfo> GetDomainsForHyperV(int packageId)
    {
        if (ReadDomainPackage(packageId) == null)
            return new();
        var parents = DomainParentPackages(packageId);
        return ToDomainInfos(_db.Domains.Where(d => d.AllowHypervHostnames && !d.IsInstantAlias && !d.IsDomainPointer
            && (d.PackageID == packageId || (d.AllowHypervForAllCustomers && parents.Contains(d.PackageID)))).ToList());
    }

    public DomainInfo GetDomain(int domainId)
    {
        var domain = ReadDomainEntity(domainId);
        return domain == null ? null! : ToDomainInfos(new[] { domain })[0];
    }

    public async Task<DomainStatus?> GetDomainStatus(int domainId)
    {
        var domain = await _db.Domains.FirstOrDefaultAsync(d => d.DomainID == domainId);
        if (domain == null)
            return null;
        ReadDomainPackage(domain.PackageID);
        return Enum.IsDefined(typeof(DomainStatus), domain.Status) ? (DomainStatus)domain.Status : DomainStatus.None;
    }

    /// <summary>The domains (not subdomains, pointers or aliases) of the spaces of the user and of those below it.</summary>
    public async Task<int> GetActiveDomainsCountByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var users = new List<int> { userId };
        var level = new List<int> { userId };
        for (var depth = 0; level.Count > 0 && depth < 64; depth++)
        {
            var current = level;
            level = await _db.Users.Where(u => u.OwnerID != null && current.Contains(u.OwnerID.Value)).Select(u => u.UserID).ToListAsync();
            level.RemoveAll(users.Contains);
            users.AddRange(level);
        }
        return await _db.Domains.CountAsync(d => users.Contains(d.Package.UserID) && !d.IsSubDomain && !d.IsDomainPointer && !d.IsInstantAlias
            && d.Status != (int)DomainStatus.Pending);
    }

    /// <summary>
    /// Tables[0] holds the count of the matching domains, Tables[1] the page, with the columns that the domains page
    /// reads. Filter columns: DomainName, Username, PackageName, ServerName (a "%" or "*" is a wildcard);
    /// the sort column may end in " DESC".
    /// </summary>
    public DataSet GetDomainsPaged(int packageId, int serverId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var packages = ReadDomainPackage(packageId) == null ? new List<int>()
            : recursive ? DomainPackageTree(packageId) : new List<int> { packageId };
        var rows = ToDomainInfos(_db.Domains.Where(d => packages.Contains(d.PackageID) && !d.IsInstantAlias).ToList()).AsEnumerable();
        if (serverId > 0)
            rows = rows.Where(d => d.ServerId == serverId);
        var value = (filterValue ?? "").Replace("%", "").Replace("*", "").Trim();
        if (value.Length > 0)
        {
            Func<DomainInfo, string?> field = (filterColumn ?? "").Trim().ToLowerInvariant() switch
            {
                "username" => d => d.UserName,
                "packagename" => d => d.PackageName,
                "servername" => d => d.ServerName,
                _ => d => d.DomainName,
            };
            rows = rows.Where(d => field(d)?.Contains(value, StringComparison.OrdinalIgnoreCase) == true);
        }
        var sort = (sortColumn ?? "").Trim();
        var descending = sort.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
        Func<DomainInfo, object?> key = sort.Split(' ')[0].ToLowerInvariant() switch
        {
            "username" => d => d.UserName,
            "packagename" => d => d.PackageName,
            "servername" => d => d.ServerName,
            "expirationdate" => d => d.ExpirationDate,
            "registrarname" => d => d.RegistrarName,
            _ => d => d.DomainName,
        };
        var list = (descending ? rows.OrderByDescending(key) : rows.OrderBy(key)).ToList();

        var count = new DataTable("Count");
        count.Columns.Add("Count", typeof(int));
        count.Rows.Add(list.Count);
        var table = new DataTable("Domains");
        foreach (var (name, type) in new (string, Type)[]
        {
            ("DomainID", typeof(int)), ("DomainName", typeof(string)), ("WebSiteID", typeof(int)), ("WebSiteName", typeof(string)),
            ("MailDomainID", typeof(int)), ("MailDomainName", typeof(string)), ("DNSEnabled", typeof(bool)), ("DNSValid", typeof(bool)),
            ("DNSToolTip", typeof(string)), ("MXToolTip", typeof(string)), ("ValidMX", typeof(bool)), ("IsSubDomain", typeof(bool)),
            ("IsDomainPointer", typeof(bool)), ("IsRegistred", typeof(bool)), ("MosDomainType", typeof(int)), ("ServerID", typeof(int)),
            ("ServerName", typeof(string)), ("ItemTypeID", typeof(int)), ("ItemID", typeof(int)), ("Security", typeof(bool)),
            ("RegistrarName", typeof(string)), ("ExpirationDate", typeof(DateTime)), ("LastUpdateDate", typeof(DateTime)),
            ("PackageID", typeof(int)), ("PackageName", typeof(string)), ("UserID", typeof(int)), ("Username", typeof(string)),
            ("Status", typeof(int)),
        })
            table.Columns.Add(name, type);
        foreach (var d in list.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue))
            table.Rows.Add(d.DomainId, d.DomainName, d.WebSiteId ?? 0, d.WebSiteName, d.MailDomainId, d.MailDomainName, d.DnsEnabled,
                d.DnsValid, d.DnsToolTip, d.MxTooltip, d.MxValid, d.IsSubDomain, d.IsDomainPointer, d.IsLocalRegistration,
                d.MosDomainType ?? 0, d.ServerId, d.ServerName, d.ItemTypeId ?? 0, d.ItemId ?? 0, d.EmailSecurity, d.RegistrarName,
                (object?)d.ExpirationDate ?? DBNull.Value, (object?)d.LastUpdateDate ?? DBNull.Value, d.PackageId, d.PackageName,
                d.UserId, d.UserName, (int)d.Status);
        var set = new DataSet();
        set.Tables.Add(count);
        set.Tables.Add(table);
        return set;
    }

    public List<DnsRecordInfo> GetDomainDnsRecords(int domainId)
    {
        if (ReadDomainEntity(domainId) == null)
            return new();
        return _db.DomainDnsRecords.Where(r => r.DomainID == domainId).OrderBy(r => r.RecordType).ThenBy(r => r.Value).ToList()
            .Select(r => new DnsRecordInfo
            {
                Id = r.ID,
                DomainId = r.DomainID,
                RecordType = (DnsRecordType)r.RecordType,
                Value = r.Value,
                DnsServer = r.DnsServer,
                Date = r.Date,
            }).ToList();
    }

    /// <summary>Counts of the space's domains and subdomains (nested spaces included), and those expiring within 30 days.</summary>
    public DomainsWidgetInfo GetDomainsWidgetInfo(int packageId)
    {
        if (ReadDomainPackage(packageId) == null)
            return new DomainsWidgetInfo { ExpiringDomains = new(), DomainsWithInvalidDns = new() };
        var packages = DomainPackageTree(packageId);
        var domains = _db.Domains.Where(d => packages.Contains(d.PackageID) && !d.IsDomainPointer && !d.IsInstantAlias).ToList();
        var soon = DateTime.UtcNow.AddDays(30);
        var expiring = ToDomainInfos(domains.Where(d => d.ExpirationDate != null && d.ExpirationDate <= soon && !d.IsDisableExpirationNotifications));
        // DNS is checked only where the lookups have recorded what the domain's name servers answer.
        var checkedIds = _db.DomainDnsRecords.Where(r => packages.Contains(r.Domain.PackageID)).Select(r => r.DomainID).Distinct().ToList();
        var invalid = ToDomainInfos(domains.Where(d => !d.IsSubDomain && checkedIds.Contains(d.DomainID))).Where(d => !d.DnsValid).ToList();
        return new DomainsWidgetInfo
        {
            DomainsCount = domains.Count(d => !d.IsSubDomain),
            SubDomainsCount = domains.Count(d => d.IsSubDomain),
            ExpiringDomainsCount = expiring.Count,
            ExpiringDomains = expiring,
            DomainsWithInvalidDnsCount = checkedIds.Count == 0 ? null : invalid.Count,
            DomainsWithInvalidDns = invalid,
        };
    }

    #endregion

    #region Domains: changes

    /// <summary>Negative when the quota of the kind of domain is used up in the space (a space without the quota has no limit).</summary>
    private int CheckDomainQuota(int packageId, DomainType type)
    {
        var (quotaName, error) = type switch
        {
            DomainType.Subdomain or DomainType.ProviderSubDomain => (SubDomainsQuota, DomainErrors.SubDomainsQuotaLimit),
            DomainType.DomainPointer => (DomainPointersQuota, DomainErrors.PointersQuotaLimit),
            _ => (DomainsQuota, DomainErrors.DomainsQuotaLimit),
        };
        if (!_db.Quotas.Any(q => q.QuotaName == quotaName))
            return 0;
        var quota = _packages.GetPackageQuota(packageId, quotaName);
        if (quota == null || quota.QuotaAllocatedValue == -1)
            return 0;
        return quota.QuotaUsedValue >= quota.QuotaAllocatedValue ? error : 0;
    }

    /// <summary>The domain of the space or of a space above (allowing subdomains) that the subdomain's name ends with.</summary>
    private DomainsEntity? FindParentDomain(int packageId, string name, bool providerOnly)
    {
        var candidates = (providerOnly ? new List<DomainsEntity>() : OwnDomains(packageId).Where(d => !d.IsSubDomain).ToList())
            .Concat(ResellerDomains(packageId));
        return candidates.Where(d => name.EndsWith("." + d.DomainName, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(d => d.DomainName.Length).FirstOrDefault();
    }

    /// <summary>
    /// Adds the domain row after the name, quota and ownership checks; the zone and the links are the caller's.
    /// Returns the new id or a negative code.
    /// </summary>
    private int AddDomainRecord(int packageId, string domainName, DomainType type, Action<DomainsEntity> fill, out DomainsEntity entity)
    {
        entity = null!;
        var package = FindDomainPackage(packageId);
        if (package == null)
            return DomainErrors.PackageNotFound;
        if (!_security.CanAccessUser(_db, package.UserID))
            return DomainErrors.AccessDenied;
        var name = (domainName ?? "").Trim().TrimEnd('.').ToLowerInvariant();
        if (!DomainNamePattern.IsMatch(name))
            return DomainErrors.InvalidDomainName;
        // A name belongs to one space; a pointer may repeat a name of its own space for another site.
        var holders = _db.Domains.Where(d => d.DomainName == name).Select(d => new { d.PackageID, d.IsDomainPointer }).ToList();
        if (holders.Any(h => h.PackageID != packageId) || (type != DomainType.DomainPointer && holders.Any(h => !h.IsDomainPointer)))
            return DomainErrors.DomainExists;
        var quota = CheckDomainQuota(packageId, type);
        if (quota < 0)
            return quota;
        if (type is DomainType.Subdomain or DomainType.ProviderSubDomain
            && FindParentDomain(packageId, name, type == DomainType.ProviderSubDomain) == null)
            return DomainErrors.ParentDomainNotFound;

        entity = new DomainsEntity
        {
            PackageID = packageId,
            DomainName = name,
            RegistrarName = "",
            IsSubDomain = type is DomainType.Subdomain or DomainType.ProviderSubDomain,
            IsDomainPointer = type == DomainType.DomainPointer,
            CreationDate = DateTime.UtcNow,
            Status = (int)DomainStatus.Active,
        };
        fill(entity);
        _db.Domains.Add(entity);
        _db.SaveChanges();
        return entity.DomainID;
    }

    private static DomainType DomainTypeOf(DomainInfo domain) =>
        domain.IsDomainPointer ? DomainType.DomainPointer : domain.IsSubDomain ? DomainType.Subdomain : DomainType.Domain;

    public int AddDomain(DomainInfo domain)
    {
        if (domain == null)
            return DomainErrors.InvalidDomainName;
        var result = AddDomainRecord(domain.PackageId, domain.DomainName, DomainTypeOf(domain), e =>
        {
            e.HostingAllowed = domain.HostingAllowed;
            e.WebSiteID = domain.WebSiteId > 0 ? domain.WebSiteId : null;
            e.MailDomainID = domain.MailDomainId > 0 ? domain.MailDomainId : null;
            e.IsInstantAlias = domain.IsInstantAlias;
            e.RegistrarName = domain.RegistrarName ?? "";
            e.ExpirationDate = domain.ExpirationDate;
            e.Status = domain.Status == DomainStatus.None ? (int)DomainStatus.Active : (int)domain.Status;
            CopyDomainSwitches(e, domain);
        }, out _);
        return result;
    }

    private static void CopyDomainSwitches(DomainsEntity e, DomainInfo domain)
    {
        e.IsUseForInstanceAliasHostnames = domain.IsUseForInstanceAliasHostnames;
        e.AllowHypervHostnames = domain.AllowHypervHostnames;
        e.AllowHypervForAllCustomers = domain.AllowHypervForAllCustomers;
        e.IsDisableExpirationNotifications = domain.IsDisableExpirationNotifications;
        e.ExcludeDomainFromDmarcAutoCorrection = domain.ExcludeDomainFromDmarcAutoCorrection;
        e.CwDisableTicketCreationDkimDnsMissing = domain.CwDisableTicketCreationDkimDnsMissing;
        e.CwDisableTicketCreationSpfDnsMissing = domain.CwDisableTicketCreationSpfDnsMissing;
        e.CwDisableTicketCreationDmarcDnsMissing = domain.CwDisableTicketCreationDmarcDnsMissing;
        e.CwDisableTicketCreationDkimSignatureNotConfigured = domain.CwDisableTicketCreationDkimSignatureNotConfigured;
        e.CwDisableTicketCreationDmarcRecordIsNonCompliant = domain.CwDisableTicketCreationDmarcRecordIsNonCompliant;
    }

    /// <summary>
    /// Adds the domain, points it at an existing site or mail domain of the space, and makes its DNS zone on the
    /// space's DNS service when asked and the space has one. With <paramref name="createWebSite"/> the web service
    /// makes the domain's site (for <paramref name="hostName"/> where given, with SSL where asked); a site it refuses
    /// leaves the domain, with the refusal in the task log.
    /// </summary>
    public int AddDomainWithProvisioning(int packageId, string domainName, DomainType domainType, bool createWebSite, bool enableSSLForWebSite, int pointWebSiteId, int pointMailDomainId, bool createDnsZone, bool allowSubDomains, string hostName, bool isAutoRenew, bool isUseForInstanceAliasHostnames, bool allowHypervHostnames, bool allowHypervForAllCustomers, bool excludeDomainFromDmarcAutoCorrection, bool cwDisableTicketCreationDkimDnsMissing, bool cwDisableTicketCreationSpfDnsMissing, bool cwDisableTicketCreationDmarcDnsMissing, bool cwDisableTicketCreationDkimSignatureNotConfigured, bool cwDisableTicketCreationDmarcRecordIsNonCompliant)
    {
        var info = new DomainInfo
        {
            IsDisableExpirationNotifications = isAutoRenew,
            IsUseForInstanceAliasHostnames = isUseForInstanceAliasHostnames,
            AllowHypervHostnames = allowHypervHostnames,
            AllowHypervForAllCustomers = allowHypervForAllCustomers,
            ExcludeDomainFromDmarcAutoCorrection = excludeDomainFromDmarcAutoCorrection,
            CwDisableTicketCreationDkimDnsMissing = cwDisableTicketCreationDkimDnsMissing,
            CwDisableTicketCreationSpfDnsMissing = cwDisableTicketCreationSpfDnsMissing,
            CwDisableTicketCreationDmarcDnsMissing = cwDisableTicketCreationDmarcDnsMissing,
            CwDisableTicketCreationDkimSignatureNotConfigured = cwDisableTicketCreationDkimSignatureNotConfigured,
            CwDisableTicketCreationDmarcRecordIsNonCompliant = cwDisableTicketCreationDmarcRecordIsNonCompliant,
        };
        var result = ProvisionDomain(packageId, domainName, domainType, pointWebSiteId, pointMailDomainId, createDnsZone, allowSubDomains, info);
        if (createWebSite)
            AddDomainWebSite(packageId, result, domainType, hostName, enableSSLForWebSite);
        return result;
    }

    /// <summary>The web service makes the new domain's site (for the host name where given, with SSL where asked).</summary>
    private void AddDomainWebSite(int packageId, int domainId, DomainType domainType, string hostName, bool enableSsl)
    {
        if (domainId > 0 && domainType != DomainType.DomainPointer && _services?.GetService(typeof(WebServers.IWebServerController)) is WebServers.IWebServerController web)
            web.AddWebSiteBackground(new TalleRex.Providers.Base.Web.WebSiteAddSettings
            {
                PackageId = packageId,
                DomainId = domainId,
                HostName = hostName,
                EnableSslOnSiteCreation = enableSsl,
                LetsEncryptTermsAgreed = enableSsl,
            });
    }

    private int ProvisionDomain(int packageId, string domainName, DomainType domainType, int pointWebSiteId, int pointMailDomainId,
        bool createDnsZone, bool allowSubDomains, DomainInfo switches)
    {
        int? SpaceItem(int itemId) => itemId > 0 && _db.ServiceItems.Any(i => i.ItemID == itemId && i.PackageID == packageId) ? itemId : null;
        var webSiteId = SpaceItem(pointWebSiteId);
        var mailDomainId = SpaceItem(pointMailDomainId);
        var result = AddDomainRecord(packageId, domainName, domainType, e =>
        {
            e.HostingAllowed = allowSubDomains && domainType == DomainType.Domain;
            e.WebSiteID = webSiteId;
            e.MailDomainID = mailDomainId;
            CopyDomainSwitches(e, switches);
        }, out var domain);
        if (result < 0 || !createDnsZone || domainType != DomainType.Domain)
            return result;

        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, DnsGroupName);
        if (serviceId == 0)
            return result;
        try
        {
            CreateDomainZone(domain, serviceId);
        }
        catch
        {
            // No domain is left without the zone it was asked with.
            _db.Domains.Remove(domain);
            _db.SaveChanges();
            throw;
        }
        return result;
    }

    /// <summary>The same provisioning, run as a task that the task pages show.</summary>
    public int AddDomainWithBackgroundProvisioning(int packageId, AddDomainWithProvisioningModel addDomain)
    {
        if (addDomain == null)
            return DomainErrors.InvalidDomainName;
        using var task = _taskManager.StartTask("DOMAIN", "ADD", addDomain.DomainName);
        var switches = new DomainInfo
        {
            IsDisableExpirationNotifications = addDomain.IsDisableExpirationNotifications,
            IsUseForInstanceAliasHostnames = addDomain.AllowInstanceAliasHostnames,
            AllowHypervHostnames = addDomain.AllowHypervHostnames,
            AllowHypervForAllCustomers = addDomain.AllowHypervForAllCustomers,
            ExcludeDomainFromDmarcAutoCorrection = addDomain.ExcludeDomainFromDmarcAutoCorrection,
            CwDisableTicketCreationDkimDnsMissing = addDomain.CwDisableTicketCreationDkimDnsMissing,
            CwDisableTicketCreationSpfDnsMissing = addDomain.CwDisableTicketCreationSpfDnsMissing,
            CwDisableTicketCreationDmarcDnsMissing = addDomain.CwDisableTicketCreationDmarcDnsMissing,
            CwDisableTicketCreationDkimSignatureNotConfigured = addDomain.CwDisableTicketCreationDkimSignatureNotConfigured,
            CwDisableTicketCreationDmarcRecordIsNonCompliant = addDomain.CwDisableTicketCreationDmarcRecordIsNonCompliant,
        };
        var result = ProvisionDomain(packageId, addDomain.DomainName, addDomain.DomainType,
            addDomain.AssignToWebSite ? addDomain.SelectedWebSiteId : 0, addDomain.SelectedMailDomainId, addDomain.EnableDns,
            addDomain.AllowSubDomains, switches);
        if (addDomain.CreateWebSite)
            AddDomainWebSite(packageId, result, addDomain.DomainType, addDomain.WebSiteHostName, addDomain.EnableSslForWebSite);
        if (result > 0 && addDomain.AssignInstantAlias && addDomain.SelectedInstantAliasId > 0)
        {
            var alias = CreateDomainInstantAlias(addDomain.SelectedInstantAliasId, result);
            if (alias < 0)
                _taskManager.WriteWarning("DOMAIN", "ADD", addDomain.DomainName, $"The instant alias was not made ({alias}).", "");
        }
        if (result > 0 && addDomain.EnableEmailSecurity)
        {
            try
            {
                SetDomainEmailSecurity(_db.Domains.First(d => d.DomainID == result), true, addDomain.EmailSecurityRouteId,
                    addDomain.EmailSecurityEmail, addDomain.EmailSecurityAdminContact, addDomain.EmailSecurityPassword);
                _db.SaveChanges();
            }
            catch (InvalidOperationException e)
            {
                _taskManager.WriteWarning("DOMAIN", "ADD", addDomain.DomainName, e.Message, "");
            }
        }
        return result;
    }

    /// <summary>Saves the switches of the domain that its page edits; its name, space and links stay.</summary>
    public int UpdateDomain(DomainInfo domain)
    {
        if (domain == null)
            return DomainErrors.DomainNotFound;
        var check = DomainForChange(domain.DomainId, out var entity);
        if (check < 0)
            return check;
        entity.HostingAllowed = domain.HostingAllowed;
        entity.RegistrarName = domain.RegistrarName ?? "";
        entity.ExpirationDate = domain.ExpirationDate;
        entity.LastUpdateDate = DateTime.UtcNow;
        if (domain.Status != DomainStatus.None)
            entity.Status = (int)domain.Status;
        CopyDomainSwitches(entity, domain);
        SetDomainEmailSecurity(entity, domain.EmailSecurity, domain.EmailSecurityRouteId, domain.EmailSecurityEmail,
            domain.EmailSecurityAdminContact, domain.EmailSecurityPassword);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>
    /// Switches the domain's filtering on the space's email security service: switched on, the domain is added with its
    /// route's destinations and its user (e-mail and password); while on, a changed route, contact, e-mail or password
    /// is passed on (the e-mail with the password, else as the domain's contact); switched off, the domain is removed there and its settings stay kept here.
    /// </summary>
    private void SetDomainEmailSecurity(DomainsEntity entity, bool enabled, int routeId, string? email, string? adminContact, string? password)
    {
        var wasEnabled = entity.EmailSecurity;
        routeId = routeId > 0 ? routeId : entity.EmailSecurityRouteId ?? 0;
        email ??= entity.EmailSecurityEmail;
        adminContact ??= entity.EmailSecurityAdminContact;
        password = string.IsNullOrEmpty(password) ? entity.EmailSecurityPassword : password;
        var routeChanged = routeId != (entity.EmailSecurityRouteId ?? 0);
        var passwordChanged = password != entity.EmailSecurityPassword;
        var contactChanged = !string.IsNullOrEmpty(adminContact) && adminContact != entity.EmailSecurityAdminContact;
        var emailChanged = !string.IsNullOrEmpty(email) && email != entity.EmailSecurityEmail;
        if (enabled && (!wasEnabled || routeChanged || passwordChanged || contactChanged || emailChanged) || !enabled && wasEnabled)
        {
            var proxy = ServiceProxyFactory.GetPackageServiceProxy<EmailSecurityProxy>(_db, entity.PackageID, ResourceGroups.EmailSecurity);
            var route = _db.EmailSecurityRoute.FirstOrDefault(r => r.ID == routeId);
            var destinations = route?.Route?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? [];
            var results = new List<EmailSecurityResult>();
            if (!enabled)
                results.Add(proxy.DeleteDomain(entity.DomainName));
            else if (!wasEnabled)
                results.Add(proxy.AddDomain(entity.DomainName, password!, email!, destinations));
            else
            {
                if (routeChanged)
                    results.Add(proxy.SetDomainDestinations(entity.DomainName, destinations));
                if (passwordChanged)
                    results.Add(proxy.SetDomainUser(entity.DomainName, password!, email!));
                else if (emailChanged)
                    results.Add(proxy.SetDomainContact(entity.DomainName, email!));
            }
            if (enabled && contactChanged)
                results.Add(proxy.SetDomainAdminContact(entity.DomainName, adminContact!));
            if (results.FirstOrDefault(r => r.Status != EmailSecurityStatus.Success) is { } failed)
                throw new InvalidOperationException($"The email security service refused the domain {entity.DomainName}: {failed.Result}");
        }
        entity.EmailSecurity = enabled;
        entity.EmailSecurityRouteId = routeId > 0 ? routeId : null;
        (entity.EmailSecurityEmail, entity.EmailSecurityAdminContact, entity.EmailSecurityPassword) = (email, adminContact, password);
    }

    /// <summary>
    /// Deletes the domain and, when no other row of its name keeps it, its zone on the DNS provider. A domain still
    /// bound to a web site or mail domain, or with subdomains in its space, is refused.
    /// </summary>
    public int DeleteDomain(int domainId)
    {
        var check = DomainForChange(domainId, out var domain);
        if (check < 0)
            return check;
        if (!domain.IsDomainPointer && (domain.WebSiteID != null || domain.MailDomainID != null))
            return DomainErrors.DomainInUse;
        var suffix = "." + domain.DomainName;
        if (!domain.IsSubDomain && _db.Domains.Any(d => d.PackageID == domain.PackageID && d.IsSubDomain && d.DomainName.EndsWith(suffix)))
            return DomainErrors.HasSubDomains;

        var alias = DeleteDomainInstantAlias(domainId);
        if (alias < 0)
            return alias;
        if (domain.ZoneItemID is int zoneItemId && !_db.Domains.Any(d => d.ZoneItemID == zoneItemId && d.DomainID != domainId))
            DeleteDomainZone(domain);
        _db.DomainDnsRecords.RemoveRange(_db.DomainDnsRecords.Where(r => r.DomainID == domainId));
        _db.Domains.Remove(domain);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>
    /// Takes the domain out of the panel and leaves its zone on the provider as it is (the administrator's move, for
    /// a domain that another system keeps).
    /// </summary>
    public int DetachDomain(int domainId)
    {
        var check = DomainForChange(domainId, out var domain);
        if (check < 0)
            return check;
        if (!_security.IsAdministrator)
            return DomainErrors.AccessDenied;
        var zoneItemId = domain.ZoneItemID;
        _db.DomainDnsRecords.RemoveRange(_db.DomainDnsRecords.Where(r => r.DomainID == domainId));
        foreach (var pointer in _db.Domains.Where(d => d.InstantAliasId == domainId))
            pointer.InstantAliasId = null;
        _db.Domains.Remove(domain);
        _db.SaveChanges();
        if (zoneItemId is int itemId && !_db.Domains.Any(d => d.ZoneItemID == itemId))
        {
            _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == itemId));
            _db.ServiceItems.RemoveRange(_db.ServiceItems.Where(i => i.ItemID == itemId));
            _db.SaveChanges();
        }
        return 0;
    }

    #endregion

    #region Daily journal

    /// <summary>The settings of the space's email security service, by name (case ignored).</summary>
    private Dictionary<string, string> EmailSecuritySettings(int packageId)
    {
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, "EmailSecurity");
        if (serviceId == 0)
            return new(StringComparer.OrdinalIgnoreCase);
        return ServiceProxyFactory.GetProviderSettings(_db, serviceId)
            .Select(s => s.Split('=', 2)).Where(p => p.Length == 2)
            .GroupBy(p => p[0], StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.Last()[1], StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>Whether the space's email security service sends daily journal emails (its EnableDailyJournalEmails setting).</summary>
    public bool IsDailyJournalEmailsSettingsEnabled(int packageId)
    {
        if (ReadDomainPackage(packageId) == null)
            return false;
        return EmailSecuritySettings(packageId).TryGetValue("EnableDailyJournalEmails", out var value)
            && bool.TryParse(value, out var enabled) && enabled;
    }

    /// <summary>The report frequency that the space's email security service sets (its Frequency setting); NotSet without one.</summary>
    public EmailSecurityRecipientProtectionReportFrequencyEnum GetDailyJournalEmailsSettingsFrequency(int packageId)
    {
        if (ReadDomainPackage(packageId) == null)
            return EmailSecurityRecipientProtectionReportFrequencyEnum.NotSet;
        var settings = EmailSecuritySettings(packageId);
        if (!settings.TryGetValue("Frequency", out var value))
            return EmailSecurityRecipientProtectionReportFrequencyEnum.NotSet;
        if (int.TryParse(value, out var number) && number != 0 && Enum.IsDefined(typeof(EmailSecurityRecipientProtectionReportFrequencyEnum), number))
            return (EmailSecurityRecipientProtectionReportFrequencyEnum)number;
        return Enum.TryParse<EmailSecurityRecipientProtectionReportFrequencyEnum>(value, true, out var named)
            ? named : EmailSecurityRecipientProtectionReportFrequencyEnum.NotSet;
    }

    #endregion
}
