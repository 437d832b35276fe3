/*
 * Holds a pair of DNS records, O365DnsRecord and NetDnsRecord, and exposes each one as display
 * text through O365Value and NetValue.
 */
using TalleRex.Core.WebPortal.Dto.Domain;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;


public class DnsRecordModel
{
    public DnsRecordUi O365DnsRecord { get; set; } = null!;
    public DnsRecordUi NetDnsRecord { get; set; } = null!;

    public string O365Value => GetFormattedRecordData(O365DnsRecord);

    public string NetValue => GetFormattedRecordData(NetDnsRecord);

    private string GetFormattedRecordData(DnsRecordUi? dnsRecord)
    {
        // MX and SRV records get their priority or port in brackets before the data, so MX
        // priority 10 with data mx.a.com gives "[10], mx.a.com". Other types show the data alone,
        // and a null record yields null.
        return dnsRecord?.RecordType switch
        {
            DnsRecordType.MX => $"[{dnsRecord.MxPriority}], {dnsRecord.RecordData}",
            DnsRecordType.SRV => $"[{dnsRecord.SrvPort}], {dnsRecord.RecordData}",
            _ => dnsRecord?.RecordData
        };
    }
}
