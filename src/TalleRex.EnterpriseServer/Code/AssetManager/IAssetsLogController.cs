using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.AssetManager;

namespace TalleRex.EnterpriseServer.Code.AssetManager
{
    public interface IAssetsLogController
    {
        AssetsLogPaged GetAssetsLogsPaged(int assetId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
    }
}
