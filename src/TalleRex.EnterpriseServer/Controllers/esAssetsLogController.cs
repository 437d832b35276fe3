using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Code.AssetManager;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esAssetsLogController
    {
        private readonly IAssetsLogController _assetsLogController;

        public esAssetsLogController(IAssetsLogController assetsLogController)
        {
            _assetsLogController = assetsLogController;
        }

        public AssetsLogPaged GetAssetsLogsPaged(int assetId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _assetsLogController.GetAssetsLogsPaged(assetId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }
}
