using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Code.AssetManager;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esArchivedAssets: holds the services that esArchivedAssets hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esArchivedAssetsController
{
    private readonly IArchivedAssetsController _controller;
    private readonly IDbContextFactory _dbContextFactory;
    private readonly SecurityContext _securityContext;

    public esArchivedAssetsController(IArchivedAssetsController controller, IDbContextFactory dbContextFactory, SecurityContext securityContext)
    {
        _controller = controller;
        _dbContextFactory = dbContextFactory;
        _securityContext = securityContext;
    }

    public Task MoveAssetToArchive(int assetId) => _controller.MoveAssetToArchive(assetId);

    public Task DeleteArchivedAsset(int assetId) => _controller.DeleteArchivedAsset(assetId);

    public Task<ArchivedAssetInfo> GetArchivedAsset(int assetId) => _controller.GetArchivedAsset(assetId);

    public Task<List<ArchivedAssetShortInfo>> GetArchivedAssets(int userId) => _controller.GetArchivedAssets(userId);
}
