using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.AssetManager;

namespace TalleRex.EnterpriseServer.Code.AssetManager;

/// <summary>
/// Service that esArchivedAssetsController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IArchivedAssetsController
{
    Task MoveAssetToArchive(int assetId);

    Task DeleteArchivedAsset(int assetId);

    Task<ArchivedAssetInfo> GetArchivedAsset(int assetId);

    Task<List<ArchivedAssetShortInfo>> GetArchivedAssets(int userId);
}
