namespace TalleRex.Core.WebPortal.Controllers.Account
{

    using TalleRex.Core.WebPortal.Dto.Domain;

    /// <summary>
    /// Actions of the WebPortal server's DomainDnsController, called by the client through its proxy.
    /// </summary>
    public interface IDomainDnsController
    {
        Task<DnsRecordUi[]> GetDnsZoneRecords(int domainId);

        Task<DnsRecordUi[]> GetO365DomainDnsRecords(int itemId, int domainId);

        Task<DnsSoaRecordUi?> GetDnsSoaRecord(int domainId);

        Task<DnsRecordUi?> GetNetDnsRecord(int domainId, string recordName, DnsRecordType recordType);

        Task<int> GetTopLevelDomainsQuotaId();

        Task SetLocalDns(int cynedexDomainId, bool isLocal, bool copyNsRecords);

        Task EnableDomainDns(int domainId);

        Task DisableDomainDns(int domainId);

        Task SuspendDomainDns(int domainId);

        Task ActivateDomainDns(int domainId);

        Task<DnsZoneStateUi> GetDomainDnsState(int domainId);

        Task<DomainDnsStateUi[]> GetDomainDnsStates(int packageId, int[] domainIds);

        Task AddDnsZoneRecord(int domainId, DnsRecordUi newDnsRecord);

        Task AddMultipleDnsZoneRecords(int domainId, List<DnsRecordUi> dnsRecords, bool overrideDuplicates);

        Task RepairDnsZone(int packageId, string zoneName, bool ignoreGlobalDNSRecords);

        Task UpdateDnsZoneRecord(int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord);

        Task DeleteDnsZoneRecord(int domainId, string recordName, DnsRecordType recordType, string recordData);

        Task DeleteDnsZoneRecords(int domainId, List<DnsRecordUi> dnsRecords);

        Task DeleteAllDomainDnsZoneRecords(int domainId);

        Task SetDnsSoaRecord(int domainId, DnsSoaRecordUi soaRecord);

        Task<ExportDnsRecordUi[]> ExportDnsZoneRecords(int domainId);

        Task<List<DnsRecordUi>> ImportDnsZoneRecords(byte[] fileData, int domainId);

        Task<DnsImportAvailabilityUi> GetDnsImportAvailability(int packageId);

        Task<CloudflareZoneStatusUi> GetCloudflareZoneStatus(int domainId);
    }
}
