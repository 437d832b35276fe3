using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Dto.Server;

/// <summary>
/// A DNS record defined for a server, service or hosting space, which new domains receive. RecordData
/// may be empty for an A/AAAA record that takes the address of IpAddressId; FullRecordData is the data
/// as it will be written (the resolved address or the record data).
/// </summary>
public class GlobalDnsRecordUi
{
    public int RecordId { get; set; }
    public DnsRecordType? RecordType { get; set; }
    public string RecordName { get; set; }
    public string RecordData { get; set; }
    public string FullRecordData { get; set; }
    public int MxPriority { get; set; }
    public int SrvPriority { get; set; }
    public int SrvWeight { get; set; }
    public int SrvPort { get; set; }
    public int IpAddressId { get; set; }
    public int ServiceId { get; set; }
    public int ServerId { get; set; }
    public int PackageId { get; set; }
}
