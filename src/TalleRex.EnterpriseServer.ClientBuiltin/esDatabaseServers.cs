/*
 * Exposes database-server operations (policies, MySQL host settings, databases, backups and
 * restores, SQL users and their hosts, suspension and state) as awaitable methods over one
 * esDatabaseServersController. Each method passes its arguments unchanged to the matching
 * synchronous controller method inside Task.Run, then awaits the result. The controller work
 * therefore runs on a thread-pool thread, and any exception it throws is rethrown at the caller's
 * await. Sequences coming back from the controller are copied into arrays, and the one array
 * argument going the other way is copied into a list; no other state is kept and no call order is
 * enforced here.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.DatabaseServers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.DatabaseServers;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.Database;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esDatabaseServers
    {
        /// <summary>
        /// Every call on this instance uses this one controller without locking, so calls a caller
        /// starts without awaiting run against it at the same time on separate pool threads.
        /// </summary>
        private readonly esDatabaseServersController _base;

        /// <summary>
        /// The controller is built here from the injected database-server controller, so a new
        /// wrapper instance always means a new controller.
        /// </summary>
        public esDatabaseServers(IDatabaseServerController databaseServerController)
        {
            _base = new esDatabaseServersController(databaseServerController);
        }

        public async Task<UserSettings> GetMsSqlPolicyAsync(int userId)
        {
            return await Task.Run(() => _base.GetMsSqlPolicy(userId));
        }

        public async Task<UserSettings> GetMySqlPolicyAsync(int userId)
        {
            return await Task.Run(() => _base.GetMySqlPolicy(userId));
        }

        public async Task<UserSettings> GetMySqlLinuxPolicyAsync(int userId)
        {
            return await Task.Run(() => _base.GetMySqlLinuxPolicy(userId));
        }

        public async Task<MySqlServiceHostConfig> GetMySqlServiceHostConfigAsync(int packageId, string groupName)
        {
            return await Task.Run(() => _base.GetMySqlServiceHostConfig(packageId, groupName));
        }

        public async Task SyncServiceUserHostsAsync(int serviceId)
        {
            await Task.Run(() => _base.SyncServiceUserHosts(serviceId));
        }

        /// <summary>
        /// The filter, sort and paging arguments reach the controller untouched: startRow and
        /// maximumRows are neither checked nor clamped here, and the page comes back as an untyped
        /// DataSet.
        /// </summary>
        public async Task<DataSet> GetRawSqlDatabasesPagedAsync(int packageId, string groupName, string filterColumn,
            string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetRawSqlDatabasesPaged(packageId, groupName, filterColumn, filterValue,
                sortColumn, startRow, maximumRows));
        }

        /// <summary>
        /// ToArray runs after the await, once the controller's sequence is available, so callers
        /// get a fixed array they can index and iterate again without enumerating the controller's
        /// result a second time.
        /// </summary>
        public async Task<SqlDatabase[]> GetSqlDatabasesAsync(int packageId, string groupName, bool recursive)
        {
            return (await Task.Run(() => _base.GetSqlDatabases(packageId, groupName, recursive))).ToArray();
        }

        public async Task<int> GetSqlDatabasesCountAsync(int packageId)
        {
            return await Task.Run(() => _base.GetSqlDatabasesCount(packageId));
        }

        public async Task<SqlDatabase[]> GetSqlDatabasesByServiceIdAsync(int packageId, int serviceId, string groupName,
            bool recursive)
        {
            return (await Task.Run(() =>
                _base.GetSqlDatabasesByServiceId(packageId, serviceId, groupName, recursive))).ToArray();
        }

        public async Task<SqlDatabase> GetSqlDatabaseAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSqlDatabase(itemId));
        }

        public async Task<int> AddSqlDatabaseAsync(int packageId, SqlDatabase item, string groupName)
        {
            return await Task.Run(() => _base.AddSqlDatabase(packageId, item, groupName));
        }

        public async Task<int> UpdateSqlDatabaseAsync(int itemId, SqlDatabase item)
        {
            return await Task.Run(() => _base.UpdateSqlDatabase(itemId, item));
        }

        public async Task<int> DeleteSqlDatabaseAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteSqlDatabase(itemId));
        }

        /// <summary>
        /// All six backup options are forwarded as given, with no check here on how they combine,
        /// and the controller's string result is returned unchanged.
        /// </summary>
        public async Task<string> BackupSqlDatabaseAsync(int itemId, string backupName, bool zipBackup, bool download,
            string folderName, bool isBacpac)
        {
            return await Task.Run(() =>
                _base.BackupSqlDatabase(itemId, backupName, zipBackup, download, folderName, isBacpac));
        }

        /// <summary>
        /// No range check happens here; offset and length reach the controller exactly as the
        /// caller supplies them.
        /// </summary>
        public async Task<byte[]> GetSqlBackupBinaryChunkAsync(int itemId, string path, int offset, int length)
        {
            return await Task.Run(() => _base.GetSqlBackupBinaryChunk(itemId, path, offset, length));
        }

        /// <summary>
        /// The lambda captures the same chunk array the caller passed, so the caller must not reuse
        /// or change that buffer until this task has completed.
        /// </summary>
        public async Task<string> AppendSqlBackupBinaryChunkAsync(int itemId, string fileName, string path, byte[] chunk)
        {
            return await Task.Run(() => _base.AppendSqlBackupBinaryChunk(itemId, fileName, path, chunk));
        }

        /// <summary>
        /// Both file lists are forwarded as the same arrays, without copying or null checks.
        /// </summary>
        public async Task<int> RestoreSqlDatabaseAsync(int itemId, string[] uploadedFiles, string[] packageFiles)
        {
            return await Task.Run(() => _base.RestoreSqlDatabase(itemId, uploadedFiles, packageFiles));
        }

        public async Task<int> TruncateSqlDatabaseAsync(int itemId)
        {
            return await Task.Run(() => _base.TruncateSqlDatabase(itemId));
        }

        public async Task<DatabaseBrowserConfiguration> GetDatabaseBrowserConfigurationAsync(int packageId,
            string groupName)
        {
            return await Task.Run(() => _base.GetDatabaseBrowserConfiguration(packageId, groupName));
        }

        public async Task<DatabaseBrowserConfiguration> GetDatabaseBrowserLogonScriptAsync(int packageId,
            string groupName, string username)
        {
            return await Task.Run(() => _base.GetDatabaseBrowserLogonScript(packageId, groupName, username));
        }

        public async Task<DataSet> GetRawSqlUsersPagedAsync(int packageId, string groupName, string filterColumn,
            string filterValue,
            string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetRawSqlUsersPaged(packageId, groupName, filterColumn, filterValue,
                sortColumn, startRow, maximumRows));
        }

        public async Task<SqlUser[]> GetSqlUsersAsync(int packageId, string groupName, bool recursive)
        {
            return (await Task.Run(() => _base.GetSqlUsers(packageId, groupName, recursive))).ToArray();
        }

        public async Task<int> GetSqlUsersCountByPackageIdAsync(int packageId)
        {
            return await Task.Run(() => _base.GetSqlUsersCountByPackageId(packageId));
        }

        public async Task<SqlUser> GetSqlUserAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSqlUser(itemId));
        }

        public async Task<int> AddSqlUserAsync(int packageId, SqlUser item, string groupName)
        {
            return await Task.Run(() => _base.AddSqlUser(packageId, item, groupName));
        }

        public async Task<int> UpdateSqlUserAsync(int itemId, SqlUser item)
        {
            return await Task.Run(() => _base.UpdateSqlUser(itemId, item));
        }

        public async Task<int> DeleteSqlUserAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteSqlUser(itemId));
        }

        /// <summary>
        /// ToList runs inside the lambda, so a null hostNames throws ArgumentNullException on the
        /// pool thread and surfaces when the task is awaited; the copy also means later changes to
        /// the caller's array do not reach the controller.
        /// </summary>
        public async Task<int> UpdateSqlUserHostsAsync(int itemId, string[] hostNames)
        {
            return await Task.Run(() => _base.UpdateSqlUserHosts(itemId, hostNames.ToList()));
        }

        public async Task<int> DeleteSqlUserHostAsync(int itemId, string hostName)
        {
            return await Task.Run(() => _base.DeleteSqlUserHost(itemId, hostName));
        }

        public async Task<string[]> GetSqlUserHostsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSqlUserHosts(itemId));
        }

        public async Task<Base.ApplicationPool.ApplicationPoolUserInfo[]> GetApplicationPoolUsersAsync(int packageId,
            string groupName)
        {
            return (await Task.Run(() => _base.GetApplicationPoolUsers(packageId, groupName))).ToArray();
        }

        public async Task<int> SuspendDatabaseAsync(int itemId)
        {
            return await Task.Run(() => _base.SuspendDatabase(itemId));
        }

        public async Task<int> ResumeDatabaseAsync(int itemId)
        {
            return await Task.Run(() => _base.ResumeDatabase(itemId));
        }

        public async Task<DatabaseState> GetDatabaseStateAsync(int itemId)
        {
            return await Task.Run(() => _base.GetDatabaseState(itemId));
        }

        /// <summary>
        /// itemIds is forwarded as is, and the controller's dictionary is returned without copying.
        /// </summary>
        public async Task<Dictionary<int, DatabaseState>> GetDatabaseStatesAsync(int packageId, string groupName,
            int[] itemIds)
        {
            return await Task.Run(() => _base.GetDatabaseStates(packageId, groupName, itemIds));
        }
    }
}
