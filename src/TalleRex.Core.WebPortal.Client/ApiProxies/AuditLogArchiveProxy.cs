/*
 * Implements the audit log archive controller interface on the client. Each call is sent as a JSON
 * POST to a fixed route under api/AuditLogArchive through ProxyBase. Every operation has two
 * overloads: the short one uses ProxyBase's default timeout and no cancellation, and the long one
 * passes a cancellation token and timeout through unchanged. ProxyBase's Cancellable and
 * WithTimeout rely on that pairing: they find the long overload by reflection from a call written
 * against the short one.
 */
using System;
using System.Threading;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// Routes are written out in each method rather than taken from ControllerName, so renaming a
/// server action means changing the string here as well.
/// </summary>
public class AuditLogArchiveProxy : ProxyBase<IAuditLogArchiveController>, IAuditLogArchiveController
{
    public AuditLogArchiveProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    public async Task<int> DeleteAuditLogRecords(AuditLogArchiveClearFilter filter)
        => await Post<int>("AuditLogArchive/DeleteAuditLogRecords", filter);

    /// <summary>
    /// The extra parameters must stay last and in this order, CancellationToken? then TimeSpan?,
    /// because ProxyBase finds this overload by taking the short overload's parameter types and
    /// appending those two.
    /// </summary>
    public async Task<int> DeleteAuditLogRecords(AuditLogArchiveClearFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>("AuditLogArchive/DeleteAuditLogRecords", filter, cancellationToken, timeout);

    public async Task<TablePagedDataUi<AuditLogArchiveRow>> GetAuditLogRecordsPaged(AuditLogArchiveTablePagedFilter filter)
        => await Post<TablePagedDataUi<AuditLogArchiveRow>>("AuditLogArchive/GetAuditLogRecordsPaged", filter);

    public async Task<TablePagedDataUi<AuditLogArchiveRow>> GetAuditLogRecordsPaged(AuditLogArchiveTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<TablePagedDataUi<AuditLogArchiveRow>>("AuditLogArchive/GetAuditLogRecordsPaged", filter, cancellationToken, timeout);

    /// <summary>
    /// With no argument to send, an empty anonymous object is posted, so the request still carries
    /// a JSON object body.
    /// </summary>
    public async Task<AuditLogSourceRow[]> GetAuditLogSources()
        => await Post<AuditLogSourceRow[]>("AuditLogArchive/GetAuditLogSources", new { });

    public async Task<AuditLogSourceRow[]> GetAuditLogSources(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuditLogSourceRow[]>("AuditLogArchive/GetAuditLogSources", new { }, cancellationToken, timeout);

    /// <summary>
    /// The bare string is serialized as a JSON string literal, so the body is a quoted string
    /// rather than an object with a named property.
    /// </summary>
    public async Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName)
        => await Post<AuditLogTaskRow[]>("AuditLogArchive/GetAuditLogTasksWithSource", sourceName);

    public async Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuditLogTaskRow[]>("AuditLogArchive/GetAuditLogTasksWithSource", sourceName, cancellationToken, timeout);

    public async Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId)
        => await Post<AuditLogCustomerRows>("AuditLogArchive/GetAuditLogCustomers", userId);

    public async Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuditLogCustomerRows>("AuditLogArchive/GetAuditLogCustomers", userId, cancellationToken, timeout);

    public async Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId)
        => await Post<AuditLogCustomerOrganizationRow[]>("AuditLogArchive/GetAuditLogCustomerOrganizations", userId);

    public async Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuditLogCustomerOrganizationRow[]>("AuditLogArchive/GetAuditLogCustomerOrganizations", userId, cancellationToken, timeout);

    public async Task<AuditLogArchiveRow?> GetAuditLogRecord(string recordId)
        => await Post<AuditLogArchiveRow?>("AuditLogArchive/GetAuditLogRecord", recordId);

    public async Task<AuditLogArchiveRow?> GetAuditLogRecord(string recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuditLogArchiveRow?>("AuditLogArchive/GetAuditLogRecord", recordId, cancellationToken, timeout);

    /// <summary>
    /// Both values travel in one anonymous object whose property names come from the parameter
    /// names, so renaming either parameter changes the JSON keys sent to the server.
    /// </summary>
    public async Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName)
        => await Post<AuditLogItemUi[]>("AuditLogArchive/GetAuditLogItems", new { sourceName, taskName });

    public async Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuditLogItemUi[]>("AuditLogArchive/GetAuditLogItems", new { sourceName, taskName }, cancellationToken, timeout);
}
