using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.Provisioning;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esBackupController
    {
        private readonly IFullBackupController _backupController;

        public esBackupController(IFullBackupController backupController)
        {
            _backupController = backupController;
        }

        public KeyValueBunch GetBackupContentSummary(int userId, int packageId, int serviceId, int serverId) => _backupController.GetBackupContentSummary(userId, packageId, serviceId, serverId);

        public int Backup(bool async, string taskId, int userId, int packageId, int serviceId, int serverId, string backupFileName, int storePackageId, string storePackageFolder, string storeServerFolder, bool deleteTempBackup) => _backupController.Backup(async, taskId, userId, packageId, serviceId, serverId, backupFileName, storePackageId, storePackageFolder, storeServerFolder, deleteTempBackup);

        public int Restore(bool async, string taskId, int userId, int packageId, int serviceId, int serverId, int storePackageId, string storePackageBackupPath, string storeServerBackupPath) => _backupController.Restore(async, taskId, userId, packageId, serviceId, serverId, storePackageId, storePackageBackupPath, storeServerBackupPath);
    }
}
