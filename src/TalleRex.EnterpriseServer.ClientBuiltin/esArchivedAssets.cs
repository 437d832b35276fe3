/*
 * Forwards archived-asset operations to an esArchivedAssetsController built in the constructor
 * from the injected controller, database context factory and security context. Every method awaits
 * the controller's task directly, and the list query converts its result to an array.
 */
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Code.AssetManager;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esArchivedAssets
    {
        private readonly esArchivedAssetsController _base;

        public esArchivedAssets(
            IArchivedAssetsController controller,
            IDbContextFactory dbContextFactory,
            SecurityContext securityContext)
        {
            _base = new esArchivedAssetsController(controller, dbContextFactory, securityContext);
        }

        public async Task MoveAssetToArchiveAsync(int assetId)
        {
            await _base.MoveAssetToArchive(assetId);
        }

        public async Task DeleteArchivedAssetAsync(int assetId)
        {
            await _base.DeleteArchivedAsset(assetId);
        }

        public async Task<ArchivedAssetInfo> GetArchivedAssetAsync(int assetId)
        {
            return await _base.GetArchivedAsset(assetId);
        }

        /// <summary>
        /// Keyed by userId rather than an asset id; the awaited result is converted to an
        /// ArchivedAssetShortInfo[] before returning.
        /// </summary>
        public async Task<ArchivedAssetShortInfo[]> GetArchivedAssetsAsync(int userId)
        {
            return (await _base.GetArchivedAssets(userId)).ToArray();
        }
    }
}
