using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Reads a record set of an organization's own DNS zones. esBotService's controller passes its calls on to it.
/// </summary>
public interface IOrganizationDnsRecordSetService
{
    ExternalDnsLookupResult GetOrganizationDnsRecordSet(int itemId, string recordName, DnsRecordType recordType);
}
