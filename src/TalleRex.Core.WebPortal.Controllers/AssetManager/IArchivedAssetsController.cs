namespace TalleRex.Core.WebPortal.Controllers.AssetManager
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.AssetManager;

    /// <summary>
    /// Actions of the WebPortal server's ArchivedAssetsController, called by the client through its proxy.
    /// </summary>
    public interface IArchivedAssetsController
    {
        Task MoveAssetToArchive(int assetId);

        Task DeleteArchivedAsset(int assetId);

        Task<ArchivedAssetInfoUi> GetArchivedAsset(int assetId);

        Task<ArchivedAssetShortInfoUi[]> GetArchivedAssets(int userId);
    }
}
