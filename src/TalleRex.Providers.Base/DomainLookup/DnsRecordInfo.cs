using TalleRex.Providers.Base.DNS;

namespace TalleRex.Providers.Base.DomainLookup;

/// <summary>
/// A DNS record of a domain as last seen on a name server by the domain lookup.
/// </summary>
public class DnsRecordInfo
{
    public int Id { get; set; }
    public int DomainId { get; set; }
    public DnsRecordType RecordType { get; set; }
    public string Value { get; set; }
    public string DnsServer { get; set; }
    public DateTime? Date { get; set; }
}
