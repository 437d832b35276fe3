/*
 * Wraps backup operations in awaitable methods, each running the matching synchronous call of one
 * backup controller on the thread pool through Task.Run. That controller is built once from the
 * supplied full-backup controller and shared by all three methods. Arguments and results pass
 * through unchanged.
 */
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.Provisioning;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	public class esBackup
	{
		private readonly esBackupController _base;

		public esBackup(IFullBackupController backupController)
		{
			_base = new esBackupController(backupController);
		}

		public async Task<KeyValueBunch> GetBackupContentSummaryAsync(int userId, int packageId, int serviceId, int serverId)
		{
			return await Task.Run(() => _base.GetBackupContentSummary(userId, packageId, serviceId, serverId));
		}

		/// <summary>
		/// The parameter named async is a contextual keyword used as an ordinary identifier, and it
		/// is passed on to the controller as given.
		/// </summary>
		public async Task<int> BackupAsync(bool async, string taskId, int userId, int packageId, int serviceId, int serverId,
			string backupFileName, int storePackageId, string storePackageFolder, string storeServerFolder, bool deleteTempBackup)
		{
			return await Task.Run(() => _base.Backup(async, taskId, userId, packageId, serviceId, serverId, backupFileName, storePackageId,
				storePackageFolder, storeServerFolder, deleteTempBackup));
		}

		/// <summary>
		/// Takes a package and a server backup path, and the integer the controller returns is
		/// handed back without interpretation.
		/// </summary>
		public async Task<int> RestoreAsync(bool async, string taskId, int userId, int packageId, int serviceId, int serverId,
			int storePackageId, string storePackageBackupPath, string storeServerBackupPath)
		{
			return await Task.Run(() => _base.Restore(async, taskId, userId, packageId, serviceId, serverId, storePackageId,
				storePackageBackupPath, storeServerBackupPath));
		}

	}
}
