using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.DatabaseServers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.DatabaseServers;
using TalleRex.Providers.Base.Database;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esDatabaseServers: passes each call on to the service that does the work, with the arguments as given.
/// </summary>
public class esDatabaseServersController
{
    private readonly IDatabaseServerController _databaseServerController;

    public esDatabaseServersController(IDatabaseServerController databaseServerController)
    {
        _databaseServerController = databaseServerController;
    }

    public UserSettings GetMsSqlPolicy(int userId) => _databaseServerController.GetMsSqlPolicy(userId);

    public UserSettings GetMySqlPolicy(int userId) => _databaseServerController.GetMySqlPolicy(userId);

    public UserSettings GetMySqlLinuxPolicy(int userId) => _databaseServerController.GetMySqlLinuxPolicy(userId);

    public MySqlServiceHostConfig GetMySqlServiceHostConfig(int packageId, string groupName) => _databaseServerController.GetMySqlServiceHostConfig(packageId, groupName);

    public void SyncServiceUserHosts(int serviceId) => _databaseServerController.SyncServiceUserHosts(serviceId);

    public DataSet GetRawSqlDatabasesPaged(int packageId, string groupName, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _databaseServerController.GetRawSqlDatabasesPaged(packageId, groupName, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public List<SqlDatabase> GetSqlDatabases(int packageId, string groupName, bool recursive) => _databaseServerController.GetSqlDatabases(packageId, groupName, recursive);

    public int GetSqlDatabasesCount(int packageId) => _databaseServerController.GetSqlDatabasesCount(packageId);

    public List<SqlDatabase> GetSqlDatabasesByServiceId(int packageId, int serviceId, string groupName, bool recursive) => _databaseServerController.GetSqlDatabasesByServiceId(packageId, serviceId, groupName, recursive);

    public SqlDatabase GetSqlDatabase(int itemId) => _databaseServerController.GetSqlDatabase(itemId);

    public int AddSqlDatabase(int packageId, SqlDatabase item, string groupName) => _databaseServerController.AddSqlDatabase(packageId, item, groupName);

    public int UpdateSqlDatabase(int itemId, SqlDatabase item) => _databaseServerController.UpdateSqlDatabase(itemId, item);

    public int DeleteSqlDatabase(int itemId) => _databaseServerController.DeleteSqlDatabase(itemId);

    public string BackupSqlDatabase(int itemId, string backupName, bool zipBackup, bool download, string folderName, bool isBacpac) => _databaseServerController.BackupSqlDatabase(itemId, backupName, zipBackup, download, folderName, isBacpac);

    public byte[] GetSqlBackupBinaryChunk(int itemId, string path, int offset, int length) => _databaseServerController.GetSqlBackupBinaryChunk(itemId, path, offset, length);

    public string AppendSqlBackupBinaryChunk(int itemId, string fileName, string path, byte[] chunk) => _databaseServerController.AppendSqlBackupBinaryChunk(itemId, fileName, path, chunk);

    public int RestoreSqlDatabase(int itemId, string[] uploadedFiles, string[] packageFiles) => _databaseServerController.RestoreSqlDatabase(itemId, uploadedFiles, packageFiles);

    public int TruncateSqlDatabase(int itemId) => _databaseServerController.TruncateSqlDatabase(itemId);

    public DatabaseBrowserConfiguration GetDatabaseBrowserConfiguration(int packageId, string groupName) => _databaseServerController.GetDatabaseBrowserConfiguration(packageId, groupName);

    public DatabaseBrowserConfiguration GetDatabaseBrowserLogonScript(int packageId, string groupName, string username) => _databaseServerController.GetDatabaseBrowserLogonScript(packageId, groupName, username);

    public DataSet GetRawSqlUsersPaged(int packageId, string groupName, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _databaseServerController.GetRawSqlUsersPaged(packageId, groupName, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public List<SqlUser> GetSqlUsers(int packageId, string groupName, bool recursive) => _databaseServerController.GetSqlUsers(packageId, groupName, recursive);

    public int GetSqlUsersCountByPackageId(int packageId) => _databaseServerController.GetSqlUsersCountByPackageId(packageId);

    public SqlUser GetSqlUser(int itemId) => _databaseServerController.GetSqlUser(itemId);

    public int AddSqlUser(int packageId, SqlUser item, string groupName) => _databaseServerController.AddSqlUser(packageId, item, groupName);

    public int UpdateSqlUser(int itemId, SqlUser item) => _databaseServerController.UpdateSqlUser(itemId, item);

    public int DeleteSqlUser(int itemId) => _databaseServerController.DeleteSqlUser(itemId);

    public int UpdateSqlUserHosts(int itemId, List<string> hostNames) => _databaseServerController.UpdateSqlUserHosts(itemId, hostNames);

    public int DeleteSqlUserHost(int itemId, string hostName) => _databaseServerController.DeleteSqlUserHost(itemId, hostName);

    public string[] GetSqlUserHosts(int itemId) => _databaseServerController.GetSqlUserHosts(itemId);

    public List<Base.ApplicationPool.ApplicationPoolUserInfo> GetApplicationPoolUsers(int packageId, string groupName) => _databaseServerController.GetApplicationPoolUsers(packageId, groupName);

    public int SuspendDatabase(int itemId) => _databaseServerController.SuspendDatabase(itemId);

    public int ResumeDatabase(int itemId) => _databaseServerController.ResumeDatabase(itemId);

    public DatabaseState GetDatabaseState(int itemId) => _databaseServerController.GetDatabaseState(itemId);

    public Dictionary<int, DatabaseState> GetDatabaseStates(int packageId, string groupName, int[] itemIds) => _databaseServerController.GetDatabaseStates(packageId, groupName, itemIds);
}
