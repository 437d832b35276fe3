using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.DatabaseServers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Database;

namespace TalleRex.EnterpriseServer.Code.DatabaseServers;

/// <summary>
/// Service that esDatabaseServersController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IDatabaseServerController
{
    UserSettings GetMsSqlPolicy(int userId);
    UserSettings GetMySqlPolicy(int userId);
    UserSettings GetMySqlLinuxPolicy(int userId);
    MySqlServiceHostConfig GetMySqlServiceHostConfig(int packageId, string groupName);
    void SyncServiceUserHosts(int serviceId);
    DataSet GetRawSqlDatabasesPaged(int packageId, string groupName, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
    List<SqlDatabase> GetSqlDatabases(int packageId, string groupName, bool recursive);
    int GetSqlDatabasesCount(int packageId);
    List<SqlDatabase> GetSqlDatabasesByServiceId(int packageId, int serviceId, string groupName, bool recursive);
    SqlDatabase GetSqlDatabase(int itemId);
    int AddSqlDatabase(int packageId, SqlDatabase item, string groupName);
    int UpdateSqlDatabase(int itemId, SqlDatabase item);
    int DeleteSqlDatabase(int itemId);
    string BackupSqlDatabase(int itemId, string backupName, bool zipBackup, bool download, string folderName, bool isBacpac);
    byte[] GetSqlBackupBinaryChunk(int itemId, string path, int offset, int length);
    string AppendSqlBackupBinaryChunk(int itemId, string fileName, string path, byte[] chunk);
    int RestoreSqlDatabase(int itemId, string[] uploadedFiles, string[] packageFiles);
    int TruncateSqlDatabase(int itemId);
    DatabaseBrowserConfiguration GetDatabaseBrowserConfiguration(int packageId, string groupName);
    DatabaseBrowserConfiguration GetDatabaseBrowserLogonScript(int packageId, string groupName, string username);
    DataSet GetRawSqlUsersPaged(int packageId, string groupName, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
    List<SqlUser> GetSqlUsers(int packageId, string groupName, bool recursive);
    int GetSqlUsersCountByPackageId(int packageId);
    SqlUser GetSqlUser(int itemId);
    int AddSqlUser(int packageId, SqlUser item, string groupName);
    int UpdateSqlUser(int itemId, SqlUser item);
    int DeleteSqlUser(int itemId);
    int UpdateSqlUserHosts(int itemId, List<string> hostNames);
    int DeleteSqlUserHost(int itemId, string hostName);
    string[] GetSqlUserHosts(int itemId);
    List<Base.ApplicationPool.ApplicationPoolUserInfo> GetApplicationPoolUsers(int packageId, string groupName);
    int SuspendDatabase(int itemId);
    int ResumeDatabase(int itemId);
    DatabaseState GetDatabaseState(int itemId);
    Dictionary<int, DatabaseState> GetDatabaseStates(int packageId, string groupName, int[] itemIds);
}
