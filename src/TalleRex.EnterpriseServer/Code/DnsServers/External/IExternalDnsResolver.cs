using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Looks DNS records and DNSSEC status up on public resolvers, for an organization's domains. esBotService's controller passes its calls on to it.
/// </summary>
public interface IExternalDnsResolver
{
    Task<ExternalDnsLookupResult> LookupDnsRecords(int itemId, string name, DnsRecordType recordType);
    Task<DnssecStatusResult> GetDnssecStatus(int itemId, string domain);
}
