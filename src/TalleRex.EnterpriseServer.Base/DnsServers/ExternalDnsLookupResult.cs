namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// What an outside DNS lookup of one record set of a domain gave back. Its only caller passes it through unread
/// (esServers.GetDomainDnsRecordSetAsync), so it has no members yet.
/// </summary>
public class ExternalDnsLookupResult
{
}
