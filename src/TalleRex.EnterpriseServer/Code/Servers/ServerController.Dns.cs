using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.DNS;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// The DNS zones of the domains, kept by the DNS provider of the space's DNS service on its Core.Server (through
/// <see cref="ServiceProxyFactory"/>); the panel keeps the zone as a service item of the space, which the domain's
/// ZoneItemID names. Errors of the provider come back as exceptions.
/// </summary>
public partial class ServerController
{
    #region Zones

    private static string DnsZoneTypeName => $"{typeof(DnsZone).FullName}, {typeof(DnsZone).Assembly.GetName().Name}";

    /// <summary>The service item type of DNS zones, made (in the DNS group) the first time a zone is kept.</summary>
    private int DnsZoneItemTypeId()
    {
        var typeName = DnsZoneTypeName;
        var existing = _db.ServiceItemTypes.Where(t => t.TypeName == typeName).Select(t => (int?)t.ItemTypeID).FirstOrDefault();
        if (existing is int id)
            return id;
        var type = new ServiceItemTypesEntity
        {
            GroupID = _db.ResourceGroups.Where(g => g.GroupName == DnsGroupName).Select(g => (int?)g.GroupID).FirstOrDefault(),
            DisplayName = "DNSZone",
            TypeName = typeName,
            TypeOrder = 1,
            Suspendable = true,
            Disposable = true,
            Searchable = true,
            Importable = true,
            Backupable = true,
        };
        _db.ServiceItemTypes.Add(type);
        _db.SaveChanges();
        return type.ItemTypeID;
    }

    private DNSServerProxy DnsProxy(int serviceId) => ServiceProxyFactory.GetServiceProxy<DNSServerProxy>(_db, serviceId);

    /// <summary>The zone item of the domain, with the service that keeps it; null when the domain has no zone.</summary>
    private ServiceItemsEntity? DomainZoneItem(DomainsEntity domain) =>
        domain.ZoneItemID is int id ? _db.ServiceItems.FirstOrDefault(i => i.ItemID == id && i.ServiceID != null) : null;

    /// <summary>0, the zone name and its provider when the caller may work on the domain's zone; else the error code.</summary>
    private int ZoneForChange(int domainId, out DomainsEntity domain, out string zoneName, out DNSServerProxy dns)
    {
        zoneName = null!;
        dns = null!;
        var check = DomainForChange(domainId, out domain);
        if (check < 0)
            return check;
        var item = DomainZoneItem(domain);
        if (item == null)
            return DomainErrors.ZoneNotEnabled;
        zoneName = item.ItemName ?? domain.DomainName;
        dns = DnsProxy(item.ServiceID!.Value);
        return 0;
    }

    /// <summary>The zone name and provider of a domain that the caller reads; null when it has no zone.</summary>
    private (string Zone, DNSServerProxy Dns)? ZoneForRead(int domainId)
    {
        var domain = ReadDomainEntity(domainId);
        var item = domain == null ? null : DomainZoneItem(domain);
        return item == null ? null : (item.ItemName ?? domain!.DomainName, DnsProxy(item.ServiceID!.Value));
    }

    /// <summary>
    /// The global records that a new zone of the space gets: the space's own, those of its services and of their
    /// servers. "[DOMAIN_NAME]" in a record stands for the zone's name.
    /// </summary>
    private List<DnsRecord> ZoneGlobalRecords(int packageId, string zoneName)
    {
        var services = _db.PackageServices.Where(ps => ps.PackageID == packageId).Select(ps => ps.ServiceID).ToList();
        var servers = _db.Services.Where(s => services.Contains(s.ServiceID)).Select(s => s.ServerID).Distinct().ToList();
        var entities = _db.GlobalDnsRecords.Where(r => r.PackageID == packageId
            || (r.ServiceID != null && services.Contains(r.ServiceID.Value))
            || (r.ServerID != null && servers.Contains(r.ServerID.Value))).ToList();
        string Fill(string? text) => (text ?? "").Replace("[DOMAIN_NAME]", zoneName, StringComparison.OrdinalIgnoreCase);
        return ToGlobalRecords(entities)
            .Where(r => !string.IsNullOrWhiteSpace(r.RecordData) && Enum.TryParse<DnsRecordType>(r.RecordType, true, out _))
            .Select(r => new DnsRecord
            {
                RecordName = Fill(r.RecordName),
                RecordType = Enum.Parse<DnsRecordType>(r.RecordType, true),
                RecordData = Fill(r.RecordData),
                MxPriority = r.MxPriority,
                SrvPriority = r.SrvPriority,
                SrvWeight = r.SrvWeight,
                SrvPort = r.SrvPort,
            })
            .GroupBy(r => (r.RecordName.ToLowerInvariant(), r.RecordType, r.RecordData.ToLowerInvariant())).Select(g => g.First())
            .ToList();
    }

    /// <summary>The DNS services that the service's settings name as its secondaries ("secondarydnsservices").</summary>
    private int[] SecondaryDnsServices(int serviceId) =>
        (Os.ServiceSettings(_db, serviceId).GetValueOrDefault("secondarydnsservices") ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(id => int.TryParse(id, out var sid) ? sid : 0)
            .Where(sid => sid > 0 && sid != serviceId && _db.Services.Any(s => s.ServiceID == sid)).Distinct().ToArray();

    /// <summary>The addresses of a DNS service: its listening addresses (ids of IP addresses), else its server's.</summary>
    private string[] DnsServiceAddresses(int serviceId)
    {
        var ids = (Os.ServiceSettings(_db, serviceId).GetValueOrDefault("ListeningIpAddresses") ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(id => int.TryParse(id, out var aid) ? aid : 0).Where(aid => aid > 0).ToList();
        var serverId = _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ServerID).FirstOrDefault();
        var addresses = ids.Count > 0 ? _db.IPAddresses.Where(a => ids.Contains(a.AddressID)) : _db.IPAddresses.Where(a => a.ServerID == serverId);
        return addresses.Select(a => a.ExternalIP).ToList().Where(a => !string.IsNullOrWhiteSpace(a)).Distinct().ToArray();
    }

    /// <summary>
    /// Makes the zone primary on the service, its transfers allowed to the secondaries' addresses (and those of the
    /// service's "AllowZoneTransfers") and notified to them, and secondary on each secondary service, from its addresses.
    /// </summary>
    private void AddPrimaryZoneWithSecondaries(int serviceId, string zoneName)
    {
        var secondaries = SecondaryDnsServices(serviceId);
        var notify = secondaries.SelectMany(DnsServiceAddresses).Distinct().ToArray();
        var allowed = (Os.ServiceSettings(_db, serviceId).GetValueOrDefault("AllowZoneTransfers") ?? "")
            .Split([',', ';', ' ', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        DnsProxy(serviceId).AddPrimaryZone(zoneName, notify.Concat(allowed).Distinct().ToArray(), notify);
        var primary = DnsServiceAddresses(serviceId);
        foreach (var secondary in secondaries.Select(DnsProxy))
            if (!secondary.ZoneExists(zoneName))
                secondary.AddSecondaryZone(zoneName, primary);
    }

    /// <summary>Makes the domain's primary zone on the DNS service (with the global records) and keeps it as the space's item.</summary>
    private void CreateDomainZone(DomainsEntity domain, int serviceId, bool withGlobalRecords = true)
    {
        var dns = DnsProxy(serviceId);
        if (!dns.ZoneExists(domain.DomainName))
        {
            AddPrimaryZoneWithSecondaries(serviceId, domain.DomainName);
            var records = withGlobalRecords ? ZoneGlobalRecords(domain.PackageID, domain.DomainName) : new();
            if (records.Count > 0)
                dns.AddZoneRecords(domain.DomainName, records.ToArray());
        }
        var item = new ServiceItemsEntity
        {
            PackageID = domain.PackageID,
            ServiceID = serviceId,
            ItemTypeID = DnsZoneItemTypeId(),
            ItemName = domain.DomainName,
            CreatedDate = DateTime.UtcNow,
        };
        _db.ServiceItems.Add(item);
        _db.SaveChanges();
        domain.ZoneItemID = item.ItemID;
        _db.SaveChanges();
    }

    /// <summary>Deletes the domain's zone on its provider and the item that keeps it.</summary>
    private void DeleteDomainZone(DomainsEntity domain)
    {
        var item = DomainZoneItem(domain);
        if (item != null)
        {
            var dns = DnsProxy(item.ServiceID!.Value);
            var zoneName = item.ItemName ?? domain.DomainName;
            if (dns.ZoneExists(zoneName))
                dns.DeleteZone(zoneName);
            foreach (var secondary in SecondaryDnsServices(item.ServiceID!.Value).Select(DnsProxy))
                if (secondary.ZoneExists(zoneName))
                    secondary.DeleteZone(zoneName);
        }
        var itemId = domain.ZoneItemID;
        foreach (var d in _db.Domains.Where(d => d.ZoneItemID == itemId))
            d.ZoneItemID = null;
        _db.SaveChanges();
        _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == itemId));
        _db.ServiceItems.RemoveRange(_db.ServiceItems.Where(i => i.ItemID == itemId));
        _db.SaveChanges();
    }

    public int EnableDomainDns(int domainId)
    {
        var check = DomainForChange(domainId, out var domain);
        if (check < 0)
            return check;
        if (domain.ZoneItemID != null)
            return 0;
        if (domain.IsDomainPointer || domain.IsInstantAlias)
            return DomainErrors.ZoneNotEnabled;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, domain.PackageID, DnsGroupName);
        if (serviceId == 0)
            return DomainErrors.NoDnsService;
        CreateDomainZone(domain, serviceId);
        return 0;
    }

    public int DisableDomainDns(int domainId)
    {
        var check = DomainForChange(domainId, out var domain);
        if (check < 0)
            return check;
        if (domain.ZoneItemID != null)
            DeleteDomainZone(domain);
        return 0;
    }

    public int SuspendDomainDns(int domainId)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        dns.SuspendZone(zone);
        return 0;
    }

    public int ResumeDomainDns(int domainId)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        dns.ResumeZone(zone);
        return 0;
    }

    public DnsZoneState GetDomainDnsState(int domainId) =>
        ZoneForRead(domainId) is var (zone, dns) ? dns.GetZoneState(zone) : DnsZoneState.Unknown;

    /// <summary>The states of the space's domains asked for, one call a DNS service; a domain without a zone reads Unknown.</summary>
    public Dictionary<int, DnsZoneState> GetDomainDnsStates(int packageId, int[] domainIds)
    {
        var result = new Dictionary<int, DnsZoneState>();
        if (ReadDomainPackage(packageId) == null || domainIds == null || domainIds.Length == 0)
            return result;
        var packages = DomainPackageTree(packageId);
        var zones = _db.Domains.Where(d => domainIds.Contains(d.DomainID) && packages.Contains(d.PackageID))
            .Select(d => new { d.DomainID, d.ZoneItemID, Zone = d.ZoneItem!.ItemName, ServiceID = d.ZoneItem!.ServiceID }).ToList();
        foreach (var d in zones.Where(z => z.ZoneItemID == null || z.ServiceID == null))
            result[d.DomainID] = DnsZoneState.Unknown;
        foreach (var service in zones.Where(z => z.ZoneItemID != null && z.ServiceID != null).GroupBy(z => z.ServiceID!.Value))
        {
            var states = DnsProxy(service.Key).GetZoneStates(service.Select(z => z.Zone).Distinct().ToArray()) ?? [];
            foreach (var d in service)
                result[d.DomainID] = states.FirstOrDefault(s => string.Equals(s.ZoneName, d.Zone, StringComparison.OrdinalIgnoreCase))?.State
                    ?? DnsZoneState.Unknown;
        }
        return result;
    }

    /// <summary>
    /// Makes the repair that the domain page asks for: the space's domain of the name gets its zone back on the DNS
    /// service (with the global records unless told not to) and the item that keeps it.
    /// </summary>
    public async Task RepairDnsZone(int packageId, string zoneName, bool ignoreGlobalDNSRecords)
    {
        var name = (zoneName ?? "").Trim().TrimEnd('.').ToLowerInvariant();
        var domain = _db.Domains.FirstOrDefault(d => d.PackageID == packageId && d.DomainName == name && !d.IsDomainPointer && !d.IsInstantAlias)
            ?? throw new InvalidOperationException($"Space {packageId} has no domain {name}.");
        if (DomainForChange(domain.DomainID, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change the domain {name}.");
        var item = DomainZoneItem(domain);
        var serviceId = item?.ServiceID ?? ServiceProxyFactory.GetPackageServiceId(_db, packageId, DnsGroupName);
        if (serviceId == 0)
            throw new InvalidOperationException($"Space {packageId} has no DNS service.");
        using var task = _taskManager.StartTask("DNS_ZONE", "REPAIR", name);
        var dns = DnsProxy(serviceId);
        if (!await dns.ZoneExistsAsync(name))
        {
            AddPrimaryZoneWithSecondaries(serviceId, name);
            var records = ignoreGlobalDNSRecords ? new() : ZoneGlobalRecords(packageId, name);
            if (records.Count > 0)
                await dns.AddZoneRecordsAsync(name, records.ToArray());
        }
        if (item == null)
        {
            domain.ZoneItemID = null;
            CreateDomainZone(domain, serviceId, !ignoreGlobalDNSRecords);
        }
    }

    #endregion

    #region Zone records

    private static string RecordNameKey(string? name) => name is null or "@" ? "" : name.Trim().TrimEnd('.').ToLowerInvariant();

    private static bool SameRecord(DnsRecord a, string? name, DnsRecordType type, string? data) =>
        a.RecordType == type && RecordNameKey(a.RecordName) == RecordNameKey(name)
        && (data == null || string.Equals((a.RecordData ?? "").TrimEnd('.'), data.TrimEnd('.'), StringComparison.OrdinalIgnoreCase));

    private static DnsRecord NewZoneRecord(string recordName, DnsRecordType recordType, string recordData, uint timeToLive, int mxPriority,
        int srvPriority, int srvWeight, int srvPortNumber, int caaFlags, string caaTag, string recordText) => new()
    {
        RecordName = recordName == "@" ? "" : (recordName ?? "").Trim(),
        RecordType = recordType,
        RecordData = (recordData ?? "").Trim(),
        RecordText = recordText,
        TimeToLive = timeToLive,
        MxPriority = mxPriority,
        SrvPriority = srvPriority,
        SrvWeight = srvWeight,
        SrvPort = srvPortNumber,
        CaaFlags = caaFlags,
        CaaTag = caaTag,
        CaaValue = recordType == DnsRecordType.CAA ? (recordData ?? "").Trim() : null!,
    };

    /// <summary>
    /// 0 when the record may join the zone; the same record already there gives -514, a CNAME beside other records of
    /// its name (or any record beside a CNAME) -515.
    /// </summary>
    private static int CheckZoneRecord(IReadOnlyCollection<DnsRecord> existing, DnsRecord record)
    {
        if (existing.Any(r => SameRecord(r, record.RecordName, record.RecordType, record.RecordData)))
            return DomainErrors.ZoneRecordExists;
        var sameName = existing.Where(r => RecordNameKey(r.RecordName) == RecordNameKey(record.RecordName)).ToList();
        if (record.RecordType == DnsRecordType.CNAME ? sameName.Count > 0 : sameName.Any(r => r.RecordType == DnsRecordType.CNAME))
            return DomainErrors.CnameConflict;
        return 0;
    }

    private static int ValidateZoneRecord(DnsRecord record)
    {
        if (string.IsNullOrWhiteSpace(record.RecordData) && string.IsNullOrWhiteSpace(record.RecordText))
            return DomainErrors.RecordInvalid;
        return record.RecordType switch
        {
            DnsRecordType.A => global::System.Net.IPAddress.TryParse(record.RecordData, out var a)
                && a.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetwork ? 0 : DomainErrors.RecordInvalid,
            DnsRecordType.AAAA => global::System.Net.IPAddress.TryParse(record.RecordData, out var b)
                && b.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetworkV6 ? 0 : DomainErrors.RecordInvalid,
            DnsRecordType.SOA => DomainErrors.RecordInvalid,
            _ => 0,
        };
    }

    public DnsRecord[] GetDnsZoneRecords(int domainId) =>
        ZoneForRead(domainId) is var (zone, dns) ? dns.GetZoneRecords(zone) ?? [] : [];

    /// <summary>The zone's records as the DNS page reads them (types it doesn't know shown as Other).</summary>
    public DataSet GetRawDnsZoneRecords(int domainId)
    {
        var table = new DataTable("DnsRecords");
        foreach (var (name, type) in new (string, Type)[]
        {
            ("RecordId", typeof(int)), ("RecordType", typeof(string)), ("RecordName", typeof(string)), ("RecordData", typeof(string)),
            ("RecordText", typeof(string)), ("TimeToLive", typeof(int)), ("MxPriority", typeof(int)), ("SrvPriority", typeof(int)),
            ("SrvWeight", typeof(int)), ("SrvPort", typeof(int)), ("CaaFlags", typeof(int)), ("CaaTag", typeof(string)),
        })
            table.Columns.Add(name, type);
        var id = 0;
        foreach (var r in GetDnsZoneRecords(domainId).Where(r => r.RecordType != DnsRecordType.SOA))
            table.Rows.Add(++id, r.RecordType <= DnsRecordType.URI ? r.RecordType.ToString() : nameof(DnsRecordType.Other), r.RecordName,
                r.RecordData, r.RecordText, (int)Math.Min(r.TimeToLive, int.MaxValue), r.MxPriority, r.SrvPriority, r.SrvWeight, r.SrvPort,
                r.CaaFlags, r.CaaTag);
        var set = new DataSet();
        set.Tables.Add(table);
        return set;
    }

    public DnsRecord GetDomainDnsRecord(int domainId, string recordName, DnsRecordType recordType) =>
        GetDnsZoneRecords(domainId).FirstOrDefault(r => SameRecord(r, recordName, recordType, null))!;

    /// <summary>
    /// The record set of the name as the domain's DNS answers it: A and AAAA through the resolver of this host, other
    /// types from the zone that the space's DNS service keeps.
    /// </summary>
    public ExternalDnsLookupResult GetDomainDnsRecordSet(int domainId, string recordName, DnsRecordType recordType)
    {
        var domain = ReadDomainEntity(domainId);
        if (domain == null)
            return new ExternalDnsLookupResult();
        if (recordType is DnsRecordType.A or DnsRecordType.AAAA)
        {
            var host = RecordNameKey(recordName) is var n && n.Length > 0 && !n.EndsWith(domain.DomainName) ? $"{n}.{domain.DomainName}" : domain.DomainName;
            var family = recordType == DnsRecordType.A ? global::System.Net.Sockets.AddressFamily.InterNetwork : global::System.Net.Sockets.AddressFamily.InterNetworkV6;
            try
            {
                return new ExternalDnsLookupResult
                {
                    Records = global::System.Net.Dns.GetHostAddresses(host).Where(a => a.AddressFamily == family)
                        .Select(a => new DnsRecord { RecordName = recordName, RecordType = recordType, RecordData = a.ToString() }).ToArray(),
                };
            }
            catch (global::System.Net.Sockets.SocketException)
            {
                return new ExternalDnsLookupResult();
            }
        }
        return new ExternalDnsLookupResult
        {
            Records = GetDnsZoneRecords(domainId).Where(r => SameRecord(r, recordName, recordType, null))
                .Select(r => { if (recordType == DnsRecordType.TXT && string.IsNullOrEmpty(r.RecordData)) r.RecordData = r.RecordText; return r; })
                .ToArray(),
        };
    }

    /// <summary>Null when the domain's zone is not kept by a Cloudflare provider.</summary>
    public CloudflareZoneInfo GetCloudflareZoneInfo(int domainId)
    {
        var domain = ReadDomainEntity(domainId);
        var item = domain == null ? null : DomainZoneItem(domain);
        if (item == null)
            return null!;
        var provider = _db.Services.Where(s => s.ServiceID == item.ServiceID).Join(_db.Providers, s => s.ProviderID, p => (int?)p.ProviderID, (s, p) => p)
            .FirstOrDefault();
        var isCloudflare = new[] { provider?.ProviderName, provider?.DisplayName, provider?.ProviderType }
            .Any(n => n?.Contains("Cloudflare", StringComparison.OrdinalIgnoreCase) == true);
        if (!isCloudflare)
            return null!;
        var dns = DnsProxy(item.ServiceID!.Value);
        var zone = item.ItemName ?? domain!.DomainName;
        if (!dns.ZoneExists(zone))
            return new CloudflareZoneInfo { IsCloudflare = true, IsAccessible = false, Status = "missing", NameServers = [] };
        return new CloudflareZoneInfo
        {
            IsCloudflare = true,
            IsAccessible = true,
            Status = dns.GetZoneState(zone).ToString().ToLowerInvariant(),
            NameServers = (dns.GetZoneRecords(zone) ?? []).Where(r => r.RecordType == DnsRecordType.NS && RecordNameKey(r.RecordName) == "")
                .Select(r => r.RecordData).ToArray(),
        };
    }

    public int AddDnsZoneRecord(int domainId, string recordName, DnsRecordType recordType, string recordData, uint timeToLive, int mxPriority, int srvPriority, int srvWeight, int srvPortNumber, int caaFlags, string caaTag, string recordText)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        var record = NewZoneRecord(recordName, recordType, recordData, timeToLive, mxPriority, srvPriority, srvWeight, srvPortNumber, caaFlags, caaTag, recordText);
        var valid = ValidateZoneRecord(record);
        if (valid < 0)
            return valid;
        var conflict = CheckZoneRecord(dns.GetZoneRecords(zone) ?? [], record);
        if (conflict < 0)
            return conflict;
        dns.AddZoneRecord(zone, record);
        return 0;
    }

    /// <summary>
    /// Adds the imported records; a record whose name and type the zone already has replaces those with
    /// <paramref name="overrideDuplicates"/>, else is left out. Returns how many were added.
    /// </summary>
    public async Task<int> AddMultipleDnsZoneRecords(int domainId, List<DnsRecord> dnsRecords, bool overrideDuplicates)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        var existing = (await dns.GetZoneRecordsAsync(zone) ?? []).Where(r => r.RecordType != DnsRecordType.SOA).ToList();
        var toAdd = new List<DnsRecord>();
        var toDelete = new List<DnsRecord>();
        foreach (var record in (dnsRecords ?? new()).Where(r => r != null && r.RecordType != DnsRecordType.SOA && ValidateZoneRecord(r) == 0))
        {
            record.RecordName = RecordNameKey(record.RecordName) == "" ? "" : record.RecordName.Trim();
            var same = existing.Where(r => SameRecord(r, record.RecordName, record.RecordType, null)).ToList();
            if (same.Count > 0 && !overrideDuplicates)
                continue;
            toDelete.AddRange(same.Where(s => !toDelete.Contains(s)));
            if (!toAdd.Any(r => SameRecord(r, record.RecordName, record.RecordType, record.RecordData)))
                toAdd.Add(record);
        }
        if (toDelete.Count > 0)
            await dns.DeleteZoneRecordsAsync(zone, toDelete.ToArray());
        if (toAdd.Count > 0)
            await dns.AddZoneRecordsAsync(zone, toAdd.ToArray());
        return toAdd.Count;
    }

    public int UpdateDnsZoneRecord(int domainId, string originalRecordName, string originalRecordData, string recordName, DnsRecordType recordType, string recordData, uint timeToLive, int mxPriority, int srvPriority, int srvWeight, int srvPortNumber, int caaFlags, string caaTag, string recordText)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        var existing = (dns.GetZoneRecords(zone) ?? []).ToList();
        var original = existing.FirstOrDefault(r => SameRecord(r, originalRecordName, recordType, originalRecordData));
        if (original == null)
            return DomainErrors.RecordNotFound;
        var record = NewZoneRecord(recordName, recordType, recordData, timeToLive, mxPriority, srvPriority, srvWeight, srvPortNumber, caaFlags, caaTag, recordText);
        var valid = ValidateZoneRecord(record);
        if (valid < 0)
            return valid;
        existing.Remove(original);
        var conflict = CheckZoneRecord(existing, record);
        if (conflict < 0)
            return conflict;
        dns.DeleteZoneRecord(zone, original);
        dns.AddZoneRecord(zone, record);
        return 0;
    }

    public int DeleteDnsZoneRecord(int domainId, string recordName, DnsRecordType recordType, string recordData)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        var record = (dns.GetZoneRecords(zone) ?? []).FirstOrDefault(r => SameRecord(r, recordName, recordType, recordData ?? ""));
        if (record == null)
            return DomainErrors.RecordNotFound;
        dns.DeleteZoneRecord(zone, record);
        return 0;
    }

    public int DeleteDnsZoneRecords(int domainId, List<DnsRecord> records)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        var existing = dns.GetZoneRecords(zone) ?? [];
        var found = (records ?? new()).Where(r => r != null)
            .Select(r => existing.FirstOrDefault(e => SameRecord(e, r.RecordName, r.RecordType, r.RecordData ?? ""))).Where(r => r != null)
            .Distinct().ToArray();
        if (found.Length > 0)
            dns.DeleteZoneRecords(zone, found!);
        return 0;
    }

    /// <summary>Empties the zone of all but its SOA and the NS records of its apex, which keep it served.</summary>
    public int DeleteAllDomainDnsZoneRecords(int domainId)
    {
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        var records = (dns.GetZoneRecords(zone) ?? [])
            .Where(r => r.RecordType != DnsRecordType.SOA && !(r.RecordType == DnsRecordType.NS && RecordNameKey(r.RecordName) == "")).ToArray();
        if (records.Length > 0)
            dns.DeleteZoneRecords(zone, records);
        return 0;
    }

    public DnsSOARecord GetDnsSOARecord(int domainId) =>
        ZoneForRead(domainId) is var (zone, dns) ? dns.GetDnsSOARecord(zone) : null!;

    public int SetDnsSOARecord(int domainId, DnsSOARecord dnsSoa)
    {
        if (dnsSoa == null)
            return DomainErrors.RecordInvalid;
        var check = ZoneForChange(domainId, out _, out var zone, out var dns);
        if (check < 0)
            return check;
        dns.SetDnsSOARecord(zone, dnsSoa);
        return 0;
    }

    public ExportDnsRecord[] ExportDnsZoneRecord(int domainId) =>
        ZoneForRead(domainId) is var (zone, dns) ? dns.ExportZoneRecords(zone) ?? [] : [];

    /// <summary>
    /// The records of a zone file in the master-file form (BIND): $ORIGIN and $TTL, "@" and relative names, names left
    /// out (the last one's), parentheses over lines, ";" comments. SOA records and types not known are left out;
    /// names are given relative to the file's origin.
    /// </summary>
    public List<DnsRecord> GetDnsRecordsFromFile(byte[] fileData)
    {
        var result = new List<DnsRecord>();
        if (fileData == null || fileData.Length == 0)
            return result;
        var text = Encoding.UTF8.GetString(fileData).Replace("\r", "");
        string origin = "";
        uint defaultTtl = 0;
        string lastName = "";
        var logical = new List<(string Line, bool Indented)>();
        var buffer = new StringBuilder();
        var depth = 0;
        var indented = false;
        foreach (var raw in text.Split('\n'))
        {
            var line = StripZoneComment(raw);
            if (depth == 0)
                indented = line.Length > 0 && char.IsWhiteSpace(line[0]);
            depth += line.Count(c => c == '(') - line.Count(c => c == ')');
            buffer.Append(' ').Append(line.Replace("(", " ").Replace(")", " "));
            if (depth <= 0)
            {
                depth = 0;
                if (buffer.ToString().Trim().Length > 0)
                    logical.Add((buffer.ToString().Trim(), indented));
                buffer.Clear();
            }
        }
        foreach (var (line, lineIndented) in logical)
        {
            var tokens = TokenizeZoneLine(line);
            if (tokens.Count == 0)
                continue;
            if (tokens[0].Equals("$ORIGIN", StringComparison.OrdinalIgnoreCase) && tokens.Count > 1)
            {
                origin = tokens[1].TrimEnd('.').ToLowerInvariant();
                continue;
            }
            if (tokens[0].Equals("$TTL", StringComparison.OrdinalIgnoreCase) && tokens.Count > 1)
            {
                uint.TryParse(tokens[1], out defaultTtl);
                continue;
            }
            if (tokens[0].StartsWith('$'))
                continue;
            var index = 0;
            var name = lastName;
            if (!lineIndented)
            {
                name = ZoneRelativeName(tokens[0], origin);
                index = 1;
            }
            lastName = name;
            var ttl = defaultTtl;
            DnsRecordType? type = null;
            for (; index < tokens.Count && type == null; index++)
            {
                var token = tokens[index];
                if (uint.TryParse(token, out var t))
                    ttl = t;
                else if (token is "IN" or "in" or "CH" or "HS")
                    continue;
                else if (Enum.TryParse<DnsRecordType>(token, true, out var parsed) && !int.TryParse(token, out _))
                    type = parsed;
                else
                    break;
            }
            if (type == null || type == DnsRecordType.SOA || index > tokens.Count)
                continue;
            var data = tokens.Skip(index).ToList();
            var record = new DnsRecord { RecordName = name, RecordType = type.Value, TimeToLive = ttl };
            int Int(int i) => i < data.Count && int.TryParse(data[i], out var v) ? v : 0;
            string Target(int i) => i < data.Count ? ZoneTarget(data[i], origin) : "";
            switch (type.Value)
            {
                case DnsRecordType.MX:
                    record.MxPriority = Int(0);
                    record.RecordData = Target(1);
                    break;
                case DnsRecordType.SRV:
                    record.SrvPriority = Int(0);
                    record.SrvWeight = Int(1);
                    record.SrvPort = Int(2);
                    record.RecordData = Target(3);
                    break;
                case DnsRecordType.CAA:
                    record.CaaFlags = Int(0);
                    record.CaaTag = data.Count > 1 ? data[1] : "";
                    record.CaaValue = record.RecordData = data.Count > 2 ? string.Join(" ", data.Skip(2)) : "";
                    break;
                case DnsRecordType.TXT:
                case DnsRecordType.Spf:
                    record.RecordData = record.RecordText = string.Concat(data);
                    break;
                case DnsRecordType.CNAME:
                case DnsRecordType.NS:
                case DnsRecordType.PTR:
                    record.RecordData = Target(0);
                    break;
                default:
                    record.RecordData = string.Join(" ", data);
                    break;
            }
            if (!string.IsNullOrEmpty(record.RecordData))
                result.Add(record);
        }
        return result;
    }

    private static string StripZoneComment(string line)
    {
        var quoted = false;
        for (var i = 0; i < line.Length; i++)
        {
            if (line[i] == '"' && (i == 0 || line[i - 1] != '\\'))
                quoted = !quoted;
            else if (line[i] == ';' && !quoted)
                return line[..i].TrimEnd();
        }
        return line.TrimEnd();
    }

    /// <summary>Words of a line; a quoted string is one word without its quotes.</summary>
    private static List<string> TokenizeZoneLine(string line)
    {
        var tokens = new List<string>();
        var i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i])) { i++; continue; }
            if (line[i] == '"')
            {
                var end = i + 1;
                var word = new StringBuilder();
                while (end < line.Length && line[end] != '"')
                {
                    if (line[end] == '\\' && end + 1 < line.Length) end++;
                    word.Append(line[end++]);
                }
                tokens.Add(word.ToString());
                i = end + 1;
                continue;
            }
            var start = i;
            while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
            tokens.Add(line[start..i]);
        }
        return tokens;
    }

    /// <summary>"@" and the origin itself give ""; a full name under the origin gives its relative part.</summary>
    private static string ZoneRelativeName(string name, string origin)
    {
        if (name == "@")
            return "";
        if (!name.EndsWith('.'))
            return name;
        var full = name.TrimEnd('.');
        if (origin.Length == 0)
            return full;
        if (full.Equals(origin, StringComparison.OrdinalIgnoreCase))
            return "";
        return full.EndsWith("." + origin, StringComparison.OrdinalIgnoreCase) ? full[..^(origin.Length + 1)] : full;
    }

    /// <summary>A target name made full: relative names get the origin.</summary>
    private static string ZoneTarget(string name, string origin) =>
        name == "@" ? origin : name.EndsWith('.') || origin.Length == 0 ? name.TrimEnd('.') : $"{name}.{origin}";

    #endregion

    #region Instant alias

    /// <summary>
    /// Gives the domain an instant alias under a domain that offers them: "example-com.provider.net" for example.com,
    /// kept as an alias row of the domain's space and, in the offering domain's zone, as the A/AAAA records of the
    /// domain's apex.
    /// </summary>
    public int CreateDomainInstantAlias(int domainIdForInstantAlias, int domainId)
    {
        var check = DomainForChange(domainId, out var domain);
        if (check < 0)
            return check;
        var parent = _db.Domains.FirstOrDefault(d => d.DomainID == domainIdForInstantAlias);
        if (parent == null)
            return DomainErrors.DomainNotFound;
        var allowed = DomainParentPackages(domain.PackageID).Append(domain.PackageID).ToList();
        if (!parent.IsUseForInstanceAliasHostnames || !allowed.Contains(parent.PackageID) || domain.IsInstantAlias || domain.IsDomainPointer)
            return DomainErrors.NotForInstantAlias;
        if (domain.InstantAliasId != null)
            return DomainErrors.DomainExists;
        var aliasName = $"{domain.DomainName.Replace('.', '-')}.{parent.DomainName}";
        if (_db.Domains.Any(d => d.DomainName == aliasName))
            return DomainErrors.DomainExists;

        var alias = new DomainsEntity
        {
            PackageID = domain.PackageID,
            DomainName = aliasName,
            RegistrarName = "",
            IsInstantAlias = true,
            WebSiteID = domain.WebSiteID,
            MailDomainID = domain.MailDomainID,
            CreationDate = DateTime.UtcNow,
            Status = (int)Base.Servers.DomainStatus.Active,
        };
        _db.Domains.Add(alias);
        _db.SaveChanges();
        domain.InstantAliasId = alias.DomainID;
        _db.SaveChanges();

        var parentItem = DomainZoneItem(parent);
        var item = DomainZoneItem(domain);
        if (parentItem != null && item != null)
        {
            var apex = (DnsProxy(item.ServiceID!.Value).GetZoneRecords(item.ItemName ?? domain.DomainName) ?? [])
                .Where(r => r.RecordType is DnsRecordType.A or DnsRecordType.AAAA && RecordNameKey(r.RecordName) == "")
                .Select(r => new DnsRecord { RecordName = aliasName[..^(parent.DomainName.Length + 1)], RecordType = r.RecordType, RecordData = r.RecordData, TimeToLive = r.TimeToLive })
                .ToArray();
            if (apex.Length > 0)
                DnsProxy(parentItem.ServiceID!.Value).AddZoneRecords(parentItem.ItemName ?? parent.DomainName, apex);
        }
        return alias.DomainID;
    }

    /// <summary>Removes the domain's instant alias and its records in the offering zone; 0 when it has none (or is gone).</summary>
    public int DeleteDomainInstantAlias(int domainId)
    {
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId);
        if (domain == null || domain.InstantAliasId == null)
            return 0;
        var check = DomainForChange(domainId, out _);
        if (check < 0)
            return check;
        var alias = _db.Domains.FirstOrDefault(d => d.DomainID == domain.InstantAliasId);
        domain.InstantAliasId = null;
        if (alias != null)
        {
            var parent = _db.Domains.Where(d => d.IsUseForInstanceAliasHostnames && !d.IsInstantAlias).ToList()
                .FirstOrDefault(d => alias.DomainName.EndsWith("." + d.DomainName, StringComparison.OrdinalIgnoreCase));
            var parentItem = parent == null ? null : DomainZoneItem(parent);
            if (parentItem != null)
            {
                var label = alias.DomainName[..^(parent!.DomainName.Length + 1)];
                var dns = DnsProxy(parentItem.ServiceID!.Value);
                var zone = parentItem.ItemName ?? parent.DomainName;
                var records = (dns.GetZoneRecords(zone) ?? []).Where(r => RecordNameKey(r.RecordName) == label.ToLowerInvariant()).ToArray();
                if (records.Length > 0)
                    dns.DeleteZoneRecords(zone, records);
            }
            _db.Domains.Remove(alias);
        }
        _db.SaveChanges();
        return 0;
    }

    #endregion
}
