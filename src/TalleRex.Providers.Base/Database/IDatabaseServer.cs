using System.Collections.Generic;
using System.Data;

namespace TalleRex.Providers.Base.Database
{
    /// <summary>
    /// A database server (MS SQL, MySQL, ...): its databases, their backups and states, and the
    /// logins and users that reach them.
    /// </summary>
    public interface IDatabaseServer
    {
        bool CheckConnectivity(string databaseName, string username, string password);

        DataSet ExecuteSqlQuery(string databaseName, string commandText);

        void ExecuteSqlNonQuery(string databaseName, string commandText);

        DataSet ExecuteSqlQuerySafe(string databaseName, string username, string password, string commandText);

        void ExecuteSqlNonQuerySafe(string databaseName, string username, string password, string commandText);

        bool DatabaseExists(string databaseName);

        string[] GetDatabases();

        SqlDatabase GetDatabase(string databaseName);

        void CreateDatabase(SqlDatabase database);

        void UpdateDatabase(SqlDatabase database);

        void DeleteDatabase(string databaseName);

        void TruncateDatabase(string databaseName);

        byte[] GetTempFileBinaryChunk(string path, long offset, int length);

        string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk);

        string BackupDatabase(string databaseName, string backupName, bool zipBackup, bool isBacpac);

        void RestoreDatabase(string databaseName, string[] fileNames);

        bool UserExists(string userName);

        string[] GetUsers();

        SqlUser GetUser(string username, string[] databases);

        void CreateUser(SqlUser user, string password);

        void UpdateUser(SqlUser user, string[] databases);

        void DeleteUser(string username, string[] databases);

        void ChangeUserPassword(string username, string password);

        void UpdateUserHosts(SqlUser user);

        string[] GetUserHosts(string username);

        string[] GetUserDatabases(SqlUser user, string[] databasesArray);

        void RemoveApplicationPoolUserLogin(string appPoolUser);

        void RemoveApplicationPoolUsersFromDatabase(string databaseName, List<string> appPoolUsers);

        string GetPhpMyAdminLoginToken(SqlUser user);

        string SuspendDatabase(string databaseName);

        void ResumeDatabase(string databaseName, string providerStateData);

        DatabaseState GetDatabaseState(string databaseName);

        DatabaseStateEntry[] GetDatabaseStates(string[] databaseNames);
    }
}
