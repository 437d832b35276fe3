namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A DNS record template set on a server, service or space; RecordType holds the type's name
/// (A, MX, SRV, ...).
/// </summary>
public class GlobalDnsRecord
{
    public int RecordId { get; set; }
    public string RecordType { get; set; }
    public string RecordName { get; set; }
    public string RecordData { get; set; }
    public int MxPriority { get; set; }
    public int SrvPriority { get; set; }
    public int SrvWeight { get; set; }
    public int SrvPort { get; set; }
    public int IpAddressId { get; set; }
    public int ServiceId { get; set; }
    public int ServerId { get; set; }
    public int PackageId { get; set; }
}
