/*
 * Serves one page of log rows for an asset. It translates the paged filter's UI property names
 * into database terms, calls the AssetsLog proxy, then maps the returned items back to rows.
 */
namespace TalleRex.Core.WebPortal.Server.Controllers.AssetManager;

using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

[ApiController]
[Route("api/AssetManager/[controller]/[action]")]
[Authorize]
public class AssetsLogController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IAssetsLogController {
    [HttpPost]
    public async Task<TablePagedDataUi<AssetsLogRow>> GetLogs(AssetsLogFilter filter) {
        ArgumentNullException.ThrowIfNull(filter);

        // With no filter column, the search covers UserName and Comment. Otherwise it covers only
        // the chosen column, so FilterColumn "Comment" searches that column alone.
        string[] defaults = string.IsNullOrEmpty(filter.FilterColumn) ? [nameof(AssetsLogRow.UserName), nameof(AssetsLogRow.Comment)] : [filter.FilterColumn,];

        var records = await Proxies.AssetsLog.GetAssetsLogsPagedAsync(
            filter.AssetId,
            TablePagedFilterHelper.MapPropertyToDb<AssetsLogRow>(defaults),
            filter.FilterValue,
            filter.OrderBy == null ? null : TablePagedFilterHelper.MapOrderToDb<AssetsLogRow>(filter.OrderBy),
            TablePagedFilterHelper.StartRow(filter),
            filter.PageSize);
        // Total comes from the proxy result's Count, not from the length of the mapped Data array.
        var uiRecords = new TablePagedDataUi<AssetsLogRow> {
            Total = records.Count,
            Data = WebMapper.ToArray(records.Items, WebMapper.ToAssetsLogRow),
        };

        return uiRecords;
    }
}
