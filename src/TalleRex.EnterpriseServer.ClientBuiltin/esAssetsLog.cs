/*
 * Exposes the paged asset log query of an esAssetsLogController, created from the injected
 * controller, as an awaitable call that runs on the thread pool.
 */
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Code.AssetManager;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Controllers;


// ReSharper disable once CheckNamespace
namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esAssetsLog
    {
        private readonly esAssetsLogController _base;

        public esAssetsLog(IAssetsLogController assetsLogController)
        {
            _base = new esAssetsLogController(assetsLogController);
        }

        /// <summary>
        /// Filter, sort and paging values are forwarded unchanged; startRow and maximumRows are not
        /// checked here.
        /// </summary>
        public async Task<AssetsLogPaged> GetAssetsLogsPagedAsync(int assetId, string filterColumn,
            string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
                _base.GetAssetsLogsPaged(assetId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }
    }
}
