/*
 * Implements IAssetsLogController on the client. Both overloads post the AssetsLogFilter as the
 * body to "AssetManager/AssetsLog/GetLogs" through the Post helper inherited from ProxyBase and
 * return a TablePagedDataUi of AssetsLogRow.
 */
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Common;
using System.Threading.Tasks;
using System.Threading;
using System;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AssetManager;

public class AssetsLogProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAssetsLogController>(httpClientFactory, navigationManager),
        IAssetsLogController
{
    /// <summary>
    /// The filter is the whole body. This short overload passes null for the cancellation token and
    /// timeout, and a one-argument call binds here.
    /// </summary>
    public async Task<TablePagedDataUi<AssetsLogRow>> GetLogs(AssetsLogFilter filter) => await Post<TablePagedDataUi<AssetsLogRow>>("AssetManager/AssetsLog/GetLogs", filter, null, null);
    public async Task<TablePagedDataUi<AssetsLogRow>> GetLogs(AssetsLogFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<TablePagedDataUi<AssetsLogRow>>("AssetManager/AssetsLog/GetLogs", filter, cancellationToken, timeout);
}
