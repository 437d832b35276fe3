/*
 * One DNS record for the UI, with domain id, name, type, data, text, optional TTL, DNS server and
 * creation time, plus fields specific to MX, SRV and CAA records.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class DnsRecordUi
{
    public int Id { get; set; }
    public int DomainId { get; set; }                  
    public string? RecordName { get; set; }
    public DnsRecordType RecordType { get; set; }
    public string? RecordData { get; set; }
    public string? RecordText { get; set; }             
    /// <summary>
    /// TimeToLive is a nullable unsigned value, so it can be absent but never negative.
    /// </summary>
    public uint? TimeToLive { get; set; }
    public int? MxPriority { get; set; }
    public int? SrvPriority { get; set; }
    public int? SrvPort { get; set; }
    public int? SrvWeight { get; set; }
    public int? CaaFlags { get; set; }
    /// <summary>
    /// CaaTag holds the tag as text; CaaTagWireFormat.Parse turns it into a CaaTagType and treats
    /// unknown text as issue.
    /// </summary>
    public string? CaaTag { get; set; }
    public string? CaaValue { get; set; }
    public string? DnsServer { get; set; }              
    public DateTime? CreatedDate { get; set; } 
}
