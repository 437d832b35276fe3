/*
 * Pairs a required O365 record with the record found for it and turns both into display strings
 * formatted the same way, so the panel can compare them by string equality.
 */
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

internal class O365DnsRecordModel
{
    public DnsRecordUi? O365DnsRecord { get; set; }

    public DnsRecordUi? NetDnsRecord { get; set; }

    public string? O365Value => GetFormattedRecordData(O365DnsRecord);

    public string? NetValue => GetFormattedRecordData(NetDnsRecord);

    public int Index { get; set; }

    /// <summary>
    /// An MX priority of 10 with data "mail.example.com" gives "[10], mail.example.com", and an SRV
    /// record puts its port in the brackets instead. Other types return RecordData, and a null
    /// record gives null.
    /// </summary>
    private string? GetFormattedRecordData(DnsRecordUi? dnsRecord)
    {
        switch (dnsRecord?.RecordType)
        {
            case DnsRecordType.MX:
                return $"[{dnsRecord.MxPriority}], {dnsRecord.RecordData}";
            case DnsRecordType.SRV:
                return $"[{dnsRecord.SrvPort}], {dnsRecord.RecordData}";
        }

        return dnsRecord?.RecordData;
    }
}
