using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Provisioning
{
    public interface IFullBackupController
    {
        KeyValueBunch GetBackupContentSummary(int userId, int packageId, int serviceId, int serverId);
        int Backup(bool async, string taskId, int userId, int packageId, int serviceId, int serverId, string backupFileName, int storePackageId, string storePackageFolder, string storeServerFolder, bool deleteTempBackup);
        int Restore(bool async, string taskId, int userId, int packageId, int serviceId, int serverId, int storePackageId, string storePackageBackupPath, string storeServerBackupPath);
    }
}
