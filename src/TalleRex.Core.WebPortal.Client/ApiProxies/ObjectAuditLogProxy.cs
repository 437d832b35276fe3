/*
 * Forwards the two IObjectAuditLogController calls to "ObjectAuditLog/<method name>" routes
 * through ProxyBase.Post. Each call has a short overload with no cancellation token or timeout and
 * a long one that passes both along. GetObjectAuditLogDetailed sends the numeric id as the bare
 * payload. GetRowsPaged bundles the object type, the optional object id, the item id and the
 * optional paged filter into one anonymous object keyed by the parameter names.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// Unlike the menu proxy, this proxy asks for its nullable detail result with Post and a nullable
/// type argument rather than with PostNullable.
/// </summary>
public class ObjectAuditLogProxy : ProxyBase<IObjectAuditLogController>, IObjectAuditLogController
{
    #region IObjectAuditLogController Impl

    /// <summary>
    /// Passes both injected dependencies unchanged to ProxyBase and keeps no state of its own.
    /// </summary>
    public ObjectAuditLogProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }

    /// <inheritdoc />
    public async Task<ObjectAuditLogDetailedUi?> GetObjectAuditLogDetailed(long id) => await Post<ObjectAuditLogDetailedUi?>("ObjectAuditLog/GetObjectAuditLogDetailed", id);

    /// <inheritdoc />
    public async Task<ObjectAuditLogDetailedUi?> GetObjectAuditLogDetailed(long id, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<ObjectAuditLogDetailedUi?>("ObjectAuditLog/GetObjectAuditLogDetailed", id, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<TablePagedDataUi<ObjectAuditLogGridRowUi>> GetRowsPaged(ObjectAuditLogObjectTypeUi objectType, string? objectId, int itemId, TableSearchPagedFilter? pagedFilter) => await Post<TablePagedDataUi<ObjectAuditLogGridRowUi>>("ObjectAuditLog/GetRowsPaged", new
    {
        objectType,
        objectId,
        itemId,
        pagedFilter
    });

    /// <inheritdoc />
    public async Task<TablePagedDataUi<ObjectAuditLogGridRowUi>> GetRowsPaged(ObjectAuditLogObjectTypeUi objectType, string? objectId, int itemId, TableSearchPagedFilter? pagedFilter, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<TablePagedDataUi<ObjectAuditLogGridRowUi>>("ObjectAuditLog/GetRowsPaged", new
    {
        objectType,
        objectId,
        itemId,
        pagedFilter
    }, cancellationToken, timeout);

    #endregion IObjectAuditLogController Impl
}
