/*
 * Exposes archived-asset operations to signed-in users as POST actions under
 * api/AssetManager/ArchivedAssets/{action}. Each action passes its id unchanged to the
 * ArchivedAssets proxy reached through the inherited Proxies provider. The two read actions then
 * convert what the proxy returns into UI types through WebMapper methods.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.AssetManager;

[ApiController]
[Route("api/AssetManager/[controller]/[action]")]
[Authorize]
public class ArchivedAssetsController :
    ControllerBaseExt,
    IArchivedAssetsController
{
    public ArchivedAssetsController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser)
        : base(proxies, authorizedUser)
    { }

    [HttpPost]
    public async Task MoveAssetToArchive(int assetId)
    {
        await Proxies.ArchivedAssets.MoveAssetToArchiveAsync(assetId);
    }

    [HttpPost]
    public async Task DeleteArchivedAsset(int assetId)
    {
        await Proxies.ArchivedAssets.DeleteArchivedAssetAsync(assetId);
    }

    [HttpPost]
    public async Task<ArchivedAssetInfoUi> GetArchivedAsset(int assetId)
    {
        var result = await Proxies.ArchivedAssets.GetArchivedAssetAsync(assetId);
        return result.ToArchivedAssetInfoUi();
    }

    [HttpPost]
    public async Task<ArchivedAssetShortInfoUi[]> GetArchivedAssets(int userId)
    {
        var result = await Proxies.ArchivedAssets.GetArchivedAssetsAsync(userId);
        // Each short-info item from the proxy is converted by WebMapper.ToArchivedAssetShortInfoUi
        // into the returned array.
        return result.ToArray(WebMapper.ToArchivedAssetShortInfoUi);
    }
}
