/*
 * Exposes POST endpoints that pass domain-registrar requests for a hosting package to the
 * DomainRegistrar proxy from the base controller. The registered-domain lookup first checks a peer
 * permission through PeerRoleService. Top-level-domain results are copied field by field into
 * portal DTOs. DNS record add and update requests are turned from the UI shape into the provider
 * DnsRecord by ToEntity before they are sent.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.DomainRegistrar;
using TalleRex.Providers.Base.DNS;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
    [ApiController]
    [Route("api/Account/[controller]/[action]")]
    public class DomainRegistrarController : ControllerBaseExt, IDomainRegistrarController
    {
        /// <summary>
        /// Used only to check the caller's peer permissions before the registered-domain lookup.
        /// </summary>
        private readonly PeerRoleService _peerRoleService;

        public DomainRegistrarController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            PeerRoleService peerRoleService) : base(proxies, authorizedUser)
        {
            _peerRoleService = peerRoleService;
        }

        [HttpPost]
        public Task<bool> DomainRegistrarEnabled(int packageId)
        {
            // Returns the proxy task directly, without awaiting it here.
            return Proxies.DomainRegistrar.ServiceExistsAsync(packageId);
        }

        [HttpPost]
        public async Task<int?> GetRegisteredDomainId(int cynedexDomainId)
        {
            var enabled = await _peerRoleService.HasPerm(TalleRex.Base.Access.PeerPerm.DomainWhoisOwn);
            // Without DomainWhoisOwn the proxy is never called and the caller gets null.
            if (!enabled)
            {
                return null;
            }

            return await Proxies.DomainRegistrar.GetRegistredDomainIdByCynedexDomainIdAsync(cynedexDomainId);
        }

        [HttpPost]
        public async Task<PolicyTopLevelDomainInfo[]> GetEcProductTopLevelDomains(int packageId, int? planId)
        {
            var ecProductTopLevelDomains = await Proxies.DomainRegistrar.GetEcProductTopLevelDomainsAsync(packageId, planId);
            // A null proxy result becomes an empty array, so the caller always gets an array it
            // can iterate.
            if (ecProductTopLevelDomains == null)
            {
                return Array.Empty<PolicyTopLevelDomainInfo>();
            }
            // The copy keeps the same length and order, and only these five fields are carried
            // over.
            var domains = new PolicyTopLevelDomainInfo[ecProductTopLevelDomains.Length];

            for (var i = 0; i < ecProductTopLevelDomains.Length; i++)
            {
                domains[i] = new PolicyTopLevelDomainInfo();
                domains[i].Id = ecProductTopLevelDomains[i].Id;
                domains[i].ProductId = ecProductTopLevelDomains[i].ProductId;
                domains[i].Flag = ecProductTopLevelDomains[i].Flag;
                domains[i].Name = ecProductTopLevelDomains[i].Name;
                domains[i].DeletedAt = ecProductTopLevelDomains[i].DeletedAt;
            }

            return domains;
        }

        [HttpPost]
        public async Task AddDnsZoneRecord(int packageId, int domainId, DnsRecordUi newDnsRecord)
        {
            var record = ToEntity(newDnsRecord);
            await Proxies.DomainRegistrar.CreateRegistrarDnsRecordAsync(packageId, domainId, record);
        }

        [HttpPost]
        public async Task UpdateDnsZoneRecord(int packageId, int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord)
        {
            var record = ToEntity(dnsRecord);
            // The key names the record as it was before the edit; the type is not editable.
            var oldRecordRaw = $"{record.RecordType}_{originalRecordName}_{originalRecordData}_{record.RecordText}";

            await Proxies.DomainRegistrar.UpdateRegistrarDnsRecordAsync(packageId, domainId, oldRecordRaw, record);
        }

        private static DnsRecord ToEntity(DnsRecordUi dnsRecord)
        {
            // The explicit enum cast maps by numeric value, so the UI and provider enums must
            // share their numbers; the cast does no range check.
            var recordType = (TalleRex.Providers.Base.DNS.DnsRecordType)dnsRecord.RecordType;

            // Null optional MX, SRV and CAA values become 0 or an empty string. An A record with
            // no MxPriority, for example, is sent with MxPriority 0.
            return new DnsRecord
            {
                RecordName = dnsRecord.RecordName,
                RecordType = recordType,
                RecordData = dnsRecord.RecordData,
                RecordText = dnsRecord.RecordText,
                MxPriority = dnsRecord.MxPriority ?? 0,
                SrvPriority = dnsRecord.SrvPriority ?? 0,
                SrvWeight = dnsRecord.SrvWeight ?? 0,
                SrvPort = dnsRecord.SrvPort ?? 0,
                CaaFlags = dnsRecord.CaaFlags ?? 0,
                CaaTag = dnsRecord.CaaTag ?? string.Empty,
                CaaValue = dnsRecord.CaaValue ?? string.Empty
            };
        }
    }
}
