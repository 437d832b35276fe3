/*
 * Pairs a domain id with its DnsZoneStateUi value.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class DomainDnsStateUi
{
    public int DomainId { get; set; }
    public DnsZoneStateUi State { get; set; }
}
