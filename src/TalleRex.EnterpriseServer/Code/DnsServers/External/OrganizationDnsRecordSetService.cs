using System;
using System.Linq;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// A record set as the organization's own DNS zones hold it (not as the world sees it, which the external resolver
/// answers). The record's name is a full name; the zone is that of the longest of the organization's domains (its own,
/// or its space's) that the name ends with, read through the space's DNS service. A name under none of them has no
/// record set here.
/// </summary>
public class OrganizationDnsRecordSetService : IOrganizationDnsRecordSetService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServerController _servers;

    public OrganizationDnsRecordSetService(EnterpriseServerContext db, SecurityContext security, IServerController servers)
    {
        _db = db;
        _security = security;
        _servers = servers;
    }

    public ExternalDnsLookupResult GetOrganizationDnsRecordSet(int itemId, string recordName, DnsRecordType recordType)
    {
        var packageId = ExternalDnsResolver.DemandOrganization(_db, _security, itemId);
        var name = (recordName ?? string.Empty).Trim().TrimEnd('.').ToLowerInvariant();
        if (name.Length == 0)
            throw new ArgumentException("A record name is needed.", nameof(recordName));

        var orgDomains = _db.ExchangeOrganizationDomains.Where(d => d.ItemID == itemId && d.DomainID != null).Select(d => d.DomainID!.Value);
        var zone = _db.Domains.Where(d => d.ZoneItemID != null && (d.PackageID == packageId || orgDomains.Contains(d.DomainID)))
            .Select(d => new { d.DomainID, d.DomainName }).ToList()
            .Select(d => new { d.DomainID, Name = (d.DomainName ?? string.Empty).Trim().TrimEnd('.').ToLowerInvariant() })
            .Where(d => d.Name.Length > 0 && (name == d.Name || name.EndsWith("." + d.Name, StringComparison.Ordinal)))
            .OrderByDescending(d => d.Name.Length).FirstOrDefault();
        if (zone == null)
            return new ExternalDnsLookupResult();

        var relative = name == zone.Name ? string.Empty : name[..^(zone.Name.Length + 1)];
        var set = _servers.GetDomainDnsRecordSet(zone.DomainID, relative, recordType) ?? new ExternalDnsLookupResult();
        foreach (var record in set.Records)
            record.RecordName = name;
        return set;
    }
}
