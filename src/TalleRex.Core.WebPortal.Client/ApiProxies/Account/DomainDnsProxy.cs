/*
 * Implements IDomainDnsController on the client by turning each interface call into a POST to an
 * Account/DomainDns route and returning a result of the method's declared type where it has one.
 * Every operation appears twice. The short overload takes only the operation's arguments. The long
 * overload also takes an optional cancellation token and timeout and passes them on to the base
 * class's Post or PostNullable. Routes are built with nameof, so the last path segment is always
 * the C# method name and both overloads of a pair share one route. Calls with a single id send the
 * bare number as the body, while calls with several arguments send an anonymous object whose
 * property names are the parameter names.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// The primary constructor hands both services to ProxyBase, and the class declares no fields, so
/// each call depends only on its arguments and on what the base class does with them.
/// </summary>
public class DomainDnsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IDomainDnsController>(httpClientFactory, navigationManager), IDomainDnsController
{
    public async Task<DnsRecordUi[]> GetDnsZoneRecords(int domainId)
    {
        // The domain id is the whole body rather than a named field inside an object, which is the
        // shape the server route for this name receives.
        return await Post<DnsRecordUi[]>($"Account/DomainDns/{nameof(GetDnsZoneRecords)}", domainId);
    }

    public async Task<DnsRecordUi[]> GetDnsZoneRecords(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // This uses the same route and body as the overload above. A null token or timeout is
        // passed to Post as null, and Post decides what that means.
        return await Post<DnsRecordUi[]>($"Account/DomainDns/{nameof(GetDnsZoneRecords)}", domainId, cancellationToken, timeout);
    }

    public async Task<DnsRecordUi[]> GetO365DomainDnsRecords(int itemId, int domainId)
    {
        // The anonymous object's property names come from the local names itemId and domainId, so
        // renaming either parameter changes the field name sent in the body.
        return await Post<DnsRecordUi[]>($"Account/DomainDns/{nameof(GetO365DomainDnsRecords)}", new { itemId, domainId });
    }

    public async Task<DnsRecordUi[]> GetO365DomainDnsRecords(int itemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DnsRecordUi[]>($"Account/DomainDns/{nameof(GetO365DomainDnsRecords)}", new { itemId, domainId }, cancellationToken, timeout);
    }

    public async Task<DnsSoaRecordUi?> GetDnsSoaRecord(int domainId)
    {
        // PostNullable is used here instead of Post, so the result is a nullable DnsSoaRecordUi
        // and callers must handle null.
        return await PostNullable<DnsSoaRecordUi>($"Account/DomainDns/{nameof(GetDnsSoaRecord)}", domainId);
    }

    public async Task<DnsSoaRecordUi?> GetDnsSoaRecord(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DnsSoaRecordUi>($"Account/DomainDns/{nameof(GetDnsSoaRecord)}", domainId, cancellationToken, timeout);
    }

    public async Task<DnsRecordUi?> GetNetDnsRecord(int domainId, string recordName, DnsRecordType recordType)
    {
        // The record is looked up by domain, record name and record type together. Because the
        // return type is nullable, callers must check for null before using the record.
        return await PostNullable<DnsRecordUi>($"Account/DomainDns/{nameof(GetNetDnsRecord)}", new { domainId, recordName, recordType });
    }

    public async Task<DnsRecordUi?> GetNetDnsRecord(int domainId, string recordName, DnsRecordType recordType, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DnsRecordUi>($"Account/DomainDns/{nameof(GetNetDnsRecord)}", new { domainId, recordName, recordType }, cancellationToken, timeout);
    }

    public async Task<int> GetTopLevelDomainsQuotaId()
    {
        // The call takes no arguments, yet a body is still posted. new Empty() fills the body slot
        // that every Post call takes.
        return await Post<int>($"Account/DomainDns/{nameof(GetTopLevelDomainsQuotaId)}", new Empty());
    }

    public async Task<int> GetTopLevelDomainsQuotaId(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>($"Account/DomainDns/{nameof(GetTopLevelDomainsQuotaId)}", new Empty(), cancellationToken, timeout);
    }

    public async Task SetLocalDns(int cynedexDomainId, bool isLocal, bool copyNsRecords)
    {
        // The parameter is named cynedexDomainId rather than domainId, and that name is what goes
        // into the body, so the server must bind it under that exact name.
        await Post($"Account/DomainDns/{nameof(SetLocalDns)}", new { cynedexDomainId, isLocal, copyNsRecords });
    }

    public async Task SetLocalDns(int cynedexDomainId, bool isLocal, bool copyNsRecords, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // This overload must keep the same anonymous shape as the one above, including the
        // cynedexDomainId name, because both post to the same route.
        await Post($"Account/DomainDns/{nameof(SetLocalDns)}", new { cynedexDomainId, isLocal, copyNsRecords }, cancellationToken, timeout);
    }

    public async Task EnableDomainDns(int domainId)
    {
        // Enable, Disable, Suspend and Activate each post only the domain id, to routes that
        // differ only in the method name. None of them returns the resulting state, so
        // GetDomainDnsState is the way to read it back.
        await Post($"Account/DomainDns/{nameof(EnableDomainDns)}", domainId);
    }

    public async Task EnableDomainDns(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(EnableDomainDns)}", domainId, cancellationToken, timeout);
    }

    public async Task DisableDomainDns(int domainId)
    {
        await Post($"Account/DomainDns/{nameof(DisableDomainDns)}", domainId);
    }

    public async Task DisableDomainDns(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(DisableDomainDns)}", domainId, cancellationToken, timeout);
    }

    public async Task SuspendDomainDns(int domainId)
    {
        await Post($"Account/DomainDns/{nameof(SuspendDomainDns)}", domainId);
    }

    public async Task SuspendDomainDns(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(SuspendDomainDns)}", domainId, cancellationToken, timeout);
    }

    public async Task ActivateDomainDns(int domainId)
    {
        await Post($"Account/DomainDns/{nameof(ActivateDomainDns)}", domainId);
    }

    public async Task ActivateDomainDns(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(ActivateDomainDns)}", domainId, cancellationToken, timeout);
    }

    public async Task<DnsZoneStateUi> GetDomainDnsState(int domainId)
    {
        // The result goes through Post rather than PostNullable, so unlike the SOA and
        // single-record lookups its declared type is non-nullable.
        return await Post<DnsZoneStateUi>($"Account/DomainDns/{nameof(GetDomainDnsState)}", domainId);
    }

    public async Task<DnsZoneStateUi> GetDomainDnsState(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DnsZoneStateUi>($"Account/DomainDns/{nameof(GetDomainDnsState)}", domainId, cancellationToken, timeout);
    }

    public async Task<DomainDnsStateUi[]> GetDomainDnsStates(int packageId, int[] domainIds)
    {
        // This is the batch form of the state lookup: one request carries the package id and the
        // whole domainIds array and returns an array of DomainDnsStateUi. The proxy does not check
        // the array, so empty or null input is left to the server.
        return await Post<DomainDnsStateUi[]>($"Account/DomainDns/{nameof(GetDomainDnsStates)}", new { packageId, domainIds });
    }

    public async Task<DomainDnsStateUi[]> GetDomainDnsStates(int packageId, int[] domainIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DomainDnsStateUi[]>($"Account/DomainDns/{nameof(GetDomainDnsStates)}", new { packageId, domainIds }, cancellationToken, timeout);
    }

    public async Task AddDnsZoneRecord(int domainId, DnsRecordUi newDnsRecord)
    {
        // Only the domain and the new record are sent. Fields for locating an existing record
        // belong to UpdateDnsZoneRecord instead.
        await Post($"Account/DomainDns/{nameof(AddDnsZoneRecord)}", new { domainId, newDnsRecord });
    }

    public async Task AddDnsZoneRecord(int domainId, DnsRecordUi newDnsRecord, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(AddDnsZoneRecord)}", new { domainId, newDnsRecord }, cancellationToken, timeout);
    }

    public async Task AddMultipleDnsZoneRecords(int domainId, List<DnsRecordUi> dnsRecords, bool overrideDuplicates)
    {
        // The whole list goes in one body together with overrideDuplicates. This method only
        // forwards the flag and does not compare the records itself.
        await Post($"Account/DomainDns/{nameof(AddMultipleDnsZoneRecords)}", new { domainId, dnsRecords, overrideDuplicates });
    }

    public async Task AddMultipleDnsZoneRecords(int domainId, List<DnsRecordUi> dnsRecords, bool overrideDuplicates, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(AddMultipleDnsZoneRecords)}", new { domainId, dnsRecords, overrideDuplicates }, cancellationToken, timeout);
    }

    public async Task RepairDnsZone(int packageId, string zoneName, bool ignoreGlobalDNSRecords)
    {
        // Unlike most calls here, this one addresses the zone by packageId and zoneName rather
        // than by domainId. The property name ignoreGlobalDNSRecords is sent with that exact
        // casing.
        await Post($"Account/DomainDns/{nameof(RepairDnsZone)}", new { packageId, zoneName, ignoreGlobalDNSRecords });
    }

    public async Task RepairDnsZone(int packageId, string zoneName, bool ignoreGlobalDNSRecords, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(RepairDnsZone)}", new { packageId, zoneName, ignoreGlobalDNSRecords }, cancellationToken, timeout);
    }

    public async Task UpdateDnsZoneRecord(int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord)
    {
        // The existing record is identified by its original name and data, sent alongside the
        // replacement dnsRecord, so an edit that changes the name or data can still point at the
        // old entry.
        await Post($"Account/DomainDns/{nameof(UpdateDnsZoneRecord)}", new { domainId, originalRecordName, originalRecordData, dnsRecord });
    }

    public async Task UpdateDnsZoneRecord(int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(UpdateDnsZoneRecord)}", new { domainId, originalRecordName, originalRecordData, dnsRecord }, cancellationToken, timeout);
    }

    public async Task DeleteDnsZoneRecord(int domainId, string recordName, DnsRecordType recordType, string recordData)
    {
        // Name, type and data are sent together, so records that share a name and type can still
        // be told apart by their data.
        await Post($"Account/DomainDns/{nameof(DeleteDnsZoneRecord)}", new { domainId, recordName, recordType, recordData });
    }

    public async Task DeleteDnsZoneRecord(int domainId, string recordName, DnsRecordType recordType, string recordData, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(DeleteDnsZoneRecord)}", new { domainId, recordName, recordType, recordData }, cancellationToken, timeout);
    }

    public async Task DeleteDnsZoneRecords(int domainId, List<DnsRecordUi> dnsRecords)
    {
        // The full DnsRecordUi objects to remove are sent in one request rather than as name, type
        // and data fields.
        await Post($"Account/DomainDns/{nameof(DeleteDnsZoneRecords)}", new { domainId, dnsRecords });
    }

    public async Task DeleteDnsZoneRecords(int domainId, List<DnsRecordUi> dnsRecords, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(DeleteDnsZoneRecords)}", new { domainId, dnsRecords }, cancellationToken, timeout);
    }

    public async Task DeleteAllDomainDnsZoneRecords(int domainId)
    {
        // Only the domain id is posted; nothing in the body narrows which records of the zone are
        // targeted.
        await Post($"Account/DomainDns/{nameof(DeleteAllDomainDnsZoneRecords)}", domainId);
    }

    public async Task DeleteAllDomainDnsZoneRecords(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(DeleteAllDomainDnsZoneRecords)}", domainId, cancellationToken, timeout);
    }

    public async Task SetDnsSoaRecord(int domainId, DnsSoaRecordUi soaRecord)
    {
        // This is the write side of GetDnsSoaRecord. The record travels as the soaRecord property
        // next to domainId.
        await Post($"Account/DomainDns/{nameof(SetDnsSoaRecord)}", new { domainId, soaRecord });
    }

    public async Task SetDnsSoaRecord(int domainId, DnsSoaRecordUi soaRecord, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/DomainDns/{nameof(SetDnsSoaRecord)}", new { domainId, soaRecord }, cancellationToken, timeout);
    }

    public async Task<ExportDnsRecordUi[]> ExportDnsZoneRecords(int domainId)
    {
        // The result type is ExportDnsRecordUi, not the DnsRecordUi returned by GetDnsZoneRecords,
        // so exported data has its own shape.
        return await Post<ExportDnsRecordUi[]>($"Account/DomainDns/{nameof(ExportDnsZoneRecords)}", domainId);
    }

    public async Task<ExportDnsRecordUi[]> ExportDnsZoneRecords(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExportDnsRecordUi[]>($"Account/DomainDns/{nameof(ExportDnsZoneRecords)}", domainId, cancellationToken, timeout);
    }

    public async Task<List<DnsRecordUi>> ImportDnsZoneRecords(byte[] fileData, int domainId)
    {
        // The raw file bytes travel inside the body, before domainId. Parameter order differs from
        // the other calls, and the whole file is held in memory as the byte array. The records
        // come back as a List rather than an array.
        return await Post<List<DnsRecordUi>>($"Account/DomainDns/{nameof(ImportDnsZoneRecords)}", new { fileData, domainId });
    }

    public async Task<List<DnsRecordUi>> ImportDnsZoneRecords(byte[] fileData, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<DnsRecordUi>>($"Account/DomainDns/{nameof(ImportDnsZoneRecords)}", new { fileData, domainId }, cancellationToken, timeout);
    }

    public async Task<DnsImportAvailabilityUi> GetDnsImportAvailability(int packageId)
    {
        // This is keyed by packageId, sent as the bare body, rather than by a domain id.
        return await Post<DnsImportAvailabilityUi>($"Account/DomainDns/{nameof(GetDnsImportAvailability)}", packageId);
    }

    public async Task<DnsImportAvailabilityUi> GetDnsImportAvailability(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DnsImportAvailabilityUi>($"Account/DomainDns/{nameof(GetDnsImportAvailability)}", packageId, cancellationToken, timeout);
    }

    public async Task<CloudflareZoneStatusUi> GetCloudflareZoneStatus(int domainId)
    {
        // The domain id is posted as the bare body, and the result comes back through Post as a
        // non-nullable CloudflareZoneStatusUi.
        return await Post<CloudflareZoneStatusUi>($"Account/DomainDns/{nameof(GetCloudflareZoneStatus)}", domainId);
    }

    public async Task<CloudflareZoneStatusUi> GetCloudflareZoneStatus(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CloudflareZoneStatusUi>($"Account/DomainDns/{nameof(GetCloudflareZoneStatus)}", domainId, cancellationToken, timeout);
    }
}
