using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// A domain's records of one type as the world sees them (through the domain policy's resolvers), against those
/// that the panel keeps as the domain's DNS records (the domains list's DNS and MX columns read them).
/// </summary>
internal static class DomainDnsLookup
{
    /// <summary>The values found and those kept before; with <paramref name="keep"/> the found ones replace the kept ones.</summary>
    public static async Task<(string[] Found, string[] Before)> Refresh(EnterpriseServerContext db, IExternalDnsResolver dns, DomainsEntity domain, DnsRecordType type, bool keep)
    {
        var found = ((await dns.LookupDnsRecords(0, domain.DomainName, type)).Records ?? [])
            .Select(r => r.RecordData.TrimEnd('.').ToLowerInvariant()).Distinct().OrderBy(v => v, StringComparer.Ordinal).ToArray();
        var kept = db.DomainDnsRecords.Where(x => x.DomainID == domain.DomainID && x.RecordType == (int)type).ToList();
        var before = kept.Select(x => x.Value).OrderBy(v => v, StringComparer.Ordinal).ToArray();
        if (keep && !found.SequenceEqual(before))
        {
            db.DomainDnsRecords.RemoveRange(kept);
            db.DomainDnsRecords.AddRange(found.Select(v => new DomainDnsRecordsEntity { DomainID = domain.DomainID, RecordType = (int)type, Value = v, Date = DateTime.UtcNow }));
        }
        return (found, before);
    }
}
