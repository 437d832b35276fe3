/*
 * A DNS record prepared for export with its zone name; unlike DnsRecordUi it has a non-nullable
 * TTL and a timestamp string.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class ExportDnsRecordUi
{
    public string   ZoneName { get; set; }
    public string   RecordName { get; set; }
    public DnsRecordType RecordType { get; set; }
    public string?  RecordData { get; set; }
    public string?  Timestamp { get; set; }
    public uint     TimeToLive { get; set; }
}
