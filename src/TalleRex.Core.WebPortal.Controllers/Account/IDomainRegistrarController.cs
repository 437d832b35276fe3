namespace TalleRex.Core.WebPortal.Controllers.Account
{

    using TalleRex.Core.WebPortal.Dto.Domain;

    /// <summary>
    /// Actions of the WebPortal server's DomainRegistrarController, called by the client through its proxy.
    /// </summary>
    public interface IDomainRegistrarController
    {
        Task<bool> DomainRegistrarEnabled(int packageId);

        Task<int?> GetRegisteredDomainId(int cynedexDomainId);

        Task<PolicyTopLevelDomainInfo[]> GetEcProductTopLevelDomains(int packageId, int? planId);

        Task AddDnsZoneRecord(int packageId, int domainId, DnsRecordUi newDnsRecord);

        Task UpdateDnsZoneRecord(int packageId, int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord);
    }
}
