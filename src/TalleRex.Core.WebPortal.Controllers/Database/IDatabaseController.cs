namespace TalleRex.Core.WebPortal.Controllers.Database
{
    using System.Collections.Generic;

    using TalleRex.Core.WebPortal.Dto.Database;
    using TalleRex.Core.WebPortal.Dto.Packages;

    /// <summary>
    /// Actions of the WebPortal server's DatabaseController, called by the client through its proxy.
    /// </summary>
    public interface IDatabaseController
    {
        Task<SqlDatabaseUi[]> GetSqlDatabases(int packageId, ResourceGroupsUi? resourceGroups, bool recursive);

        Task<SqlDatabaseUi?> GetSqlDatabase(int databaseId);

        Task AddSqlUser(SqlUserUi sqlUserUi);

        Task UpdateSqlUser(SqlUserUi sqlUserUi);

        Task DeleteSqlUser(int sqlUserId);

        Task UpdateSqlUserHosts(int sqlUserId, string[] hosts);

        Task<SqlUserUi[]> GetSqlUsersByDatabaseId(int packageId, int databaseId);

        Task<DatabaseBrowserConfigurationUi> GetDatabaseBrowserConfiguration(int packageId, ResourceGroupsUi group);

        Task<DatabaseBrowserConfigurationUi> GetViewModeConfiguration(int packageId, ResourceGroupsUi group, string dbUsername);

        Task<SqlUserUi[]> GetSqlUsers(int packageId, ResourceGroupsUi group);

        Task<SqlUserUi?> GetSqlUser(int dbUserId);

        Task<ApplicationPoolUserInfoUi[]> GetApplicationPoolUsers(int packageId, ResourceGroupsUi group);

        Task<bool> IsMsSqlWebsiteApplicationPoolUsersEnabled();

        Task TruncateSqlDatabase(int databaseId);

        Task AddSqlDatabase(SqlDatabaseUi sqlDatabaseUi, ResourceGroupsUi resourceGroup);

        Task UpdateSqlDatabase(SqlDatabaseUi sqlDatabaseUi);

        Task DeleteSqlDatabase(int databaseId);

        Task<MySqlServiceHostConfigUi> GetMySqlServiceHostConfig(int packageId, ResourceGroupsUi resourceGroup);

        Task SyncMySqlServiceUserHosts(int serviceId);

        Task<bool> IsSaveBackupToServerFolderEnabled(int userId, ResourceGroupsUi resourceGroup);

        Task<string> BackupSqlDatabase(int databaseId, string backupName, bool zipBackup, bool download, string folderPath, bool isBacpac);

        Task<byte[]> GetSqlBackupBinaryChunk(int databaseId, string filePath, int offset, int lenght);

        Task<string> AppendSqlBackupBinaryChunk(int databaseId, string fileName, string path, byte[] buffer);

        Task RestoreSqlDatabaseFromUploadedFiles(int databaseId, string[] uploadedFiles);

        Task RestoreSqlDatabaseFromPackageFiles(int databaseId, string[] packageFiles);

        Task SuspendDatabase(int databaseId);

        Task ActivateDatabase(int databaseId);

        Task<DatabaseStateUi> GetDatabaseState(int databaseId);

        Task<Dictionary<int, DatabaseStateUi>> GetDatabaseStates(int packageId, ResourceGroupsUi group, int[] databaseIds);
    }
}
