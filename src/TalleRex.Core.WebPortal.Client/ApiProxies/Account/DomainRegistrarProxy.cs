/*
 * Client-side implementation of IDomainRegistrarController that forwards each call as a POST to
 * the matching Account/DomainRegistrar action through the helpers inherited from ProxyBase. Each
 * route ends in nameof of the calling method. A single argument becomes the body directly, and
 * several are packed into an anonymous object whose members are named after the parameters. Every
 * operation has a short overload and one that also forwards an optional cancellation token and
 * timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account
{
    /// <summary>
    /// The class declares no fields of its own; the constructor parameters only reach ProxyBase.
    /// </summary>
    public class DomainRegistrarProxy(
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager) : ProxyBase<IDomainRegistrarController>(httpClientFactory, navigationManager), IDomainRegistrarController
    {
        /// <summary>
        /// The reply is read as a plain bool with no null case, and the package id is the only
        /// payload.
        /// </summary>
        public async Task<bool> DomainRegistrarEnabled(int packageId)
        {
            return await Post<bool>($"Account/DomainRegistrar/{nameof(DomainRegistrarEnabled)}", packageId);
        }

        public async Task<bool> DomainRegistrarEnabled(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>($"Account/DomainRegistrar/{nameof(DomainRegistrarEnabled)}", packageId, cancellationToken, timeout);
        }

        public async Task<int?> GetRegisteredDomainId(int cynedexDomainId)
        {
            // PostNullable with int? lets the call return no id at all instead of a number; the
            // argument is sent as the bare id under the name cynedexDomainId.
            return await PostNullable<int?>($"Account/DomainRegistrar/{nameof(GetRegisteredDomainId)}", cynedexDomainId);
        }

        public async Task<int?> GetRegisteredDomainId(int cynedexDomainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<int?>($"Account/DomainRegistrar/{nameof(GetRegisteredDomainId)}", cynedexDomainId, cancellationToken, timeout);
        }

        /// <summary>
        /// planId is int?, and this code puts it into the posted object whether or not it holds a
        /// value; the result is read as a non-nullable array.
        /// </summary>
        public async Task<PolicyTopLevelDomainInfo[]> GetEcProductTopLevelDomains(int packageId, int? planId)
        {
            return await Post<PolicyTopLevelDomainInfo[]>($"Account/DomainRegistrar/{nameof(GetEcProductTopLevelDomains)}", new { packageId, planId });
        }

        public async Task<PolicyTopLevelDomainInfo[]> GetEcProductTopLevelDomains(int packageId, int? planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PolicyTopLevelDomainInfo[]>($"Account/DomainRegistrar/{nameof(GetEcProductTopLevelDomains)}", new { packageId, planId }, cancellationToken, timeout);
        }

        /// <summary>
        /// The package id, domain id and new record travel as three members of one object, and no
        /// result is read back.
        /// </summary>
        public async Task AddDnsZoneRecord(int packageId, int domainId, DnsRecordUi newDnsRecord)
        {
            await Post($"Account/DomainRegistrar/{nameof(AddDnsZoneRecord)}", new { packageId, domainId, newDnsRecord });
        }

        public async Task AddDnsZoneRecord(int packageId, int domainId, DnsRecordUi newDnsRecord, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/DomainRegistrar/{nameof(AddDnsZoneRecord)}", new { packageId, domainId, newDnsRecord }, cancellationToken, timeout);
        }

        /// <summary>
        /// The old record name and data go alongside the replacement record, so the request carries
        /// both; the two strings share a type, so swapping them compiles without error.
        /// </summary>
        public async Task UpdateDnsZoneRecord(int packageId, int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord)
        {
            await Post($"Account/DomainRegistrar/{nameof(UpdateDnsZoneRecord)}", new { packageId, domainId, originalRecordName, originalRecordData, dnsRecord });
        }

        public async Task UpdateDnsZoneRecord(int packageId, int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/DomainRegistrar/{nameof(UpdateDnsZoneRecord)}", new { packageId, domainId, originalRecordName, originalRecordData, dnsRecord }, cancellationToken, timeout);
        }
    }
}
