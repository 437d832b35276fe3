using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// What an outside DNS lookup of one record set of a domain gave back: the records of the asked name and type as a
/// public resolver answers them (for TXT, RecordData holds the text). No answer leaves Records empty. Read by the
/// WebDAV portal's RemoteAppHelper (the RDS feed URL in a domain's <c>_msradc</c> TXT record); passed through unread
/// by esServers.GetDomainDnsRecordSetAsync and esBotService.
/// </summary>
public class ExternalDnsLookupResult
{
    public DnsRecord[] Records { get; set; } = [];
}
