/*
 * Exposes signed-in POST endpoints that read object audit logs through the Enterprise Server proxy
 * and turn the results into UI DTOs with WebMapper. The paged grid request converts the UI object
 * type to the server's type and passes objectId and itemId through unchanged. Of the filter, only
 * the page index and page size are forwarded.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[Authorize]
[ApiController]
[Route("api/[controller]/[action]")]
public class ObjectAuditLogController : ControllerBaseExt, IObjectAuditLogController {

    public ObjectAuditLogController(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser) : base(proxyProvider, authorizedUser) { }

    /// <summary>
    /// Returns a page grid datasource. 
    /// </summary>
    [HttpPost]
    public async Task<TablePagedDataUi<ObjectAuditLogGridRowUi>> GetRowsPaged(ObjectAuditLogObjectTypeUi objectType, string objectId, int itemId, TableSearchPagedFilter pagedFilter) {

        // The proxy call is awaited in full before any mapping, so the mapper always works on a
        // complete server page.
        EnterpriseServer.Base.Common.PagedData<EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogGridRow> response = await Proxies.ObjectAuditLog.GetObjectAuditLogGridRowsPagedAsync(
            WebMapper.ToObjectAuditLogObjectType(objectType),
            objectId,
            itemId,
            pagedFilter.PageIndex,
            pagedFilter.PageSize
        );

        // ToObjectAuditLogGridRowUi is passed as a method group and serves as the row converter
        // for the paged result.
        return WebMapper.ToTablePagedDataUi(response, WebMapper.ToObjectAuditLogGridRowUi);
    }

    /// <summary>
    /// Fetches one audit entry by its numeric id and returns the mapped detail DTO. The id is not
    /// checked here, so an unknown id results in whatever the proxy returns.
    /// </summary>
    [HttpPost]
    public async Task<ObjectAuditLogDetailedUi> GetObjectAuditLogDetailed(long id) {
        EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogDetailed item = await Proxies.ObjectAuditLog.GetObjectAuditLogDetailedAsync(id);

        return WebMapper.ToObjectAuditLogDetailedUi(item);
    }

}
