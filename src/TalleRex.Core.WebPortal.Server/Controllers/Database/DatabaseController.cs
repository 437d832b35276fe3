/*
 * Exposes HTTP endpoints for a hosting package's SQL databases, SQL users, database-browser
 * settings and backups, and passes each call on to the DatabaseServers or Users proxy. Requests
 * arrive as UI DTOs, WebMapper turns them into server entities, and proxy results are mapped back
 * to UI types. Write operations check the returned result code with ApiExceptionHelper and throw
 * when it reports an error. Backups are created through BackupSqlDatabase, moved in byte chunks by
 * the chunk endpoints, and DownloadBackup joins all chunks into one file response. Passwords go
 * through StoredSecret when written, and when read the response flags whether a stored password
 * exists.
 */
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.ApplicationPool;
using TalleRex.EnterpriseServer.Base.DatabaseServers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Database;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Database
{
    /// <summary>
    /// Every action needs an authenticated user. The [controller] token resolves to "Database", so
    /// actions are served at api/Database/Database/{action}, and DownloadBackup appends its own
    /// segments to that path.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Database/[controller]/[action]")]
    public class DatabaseController : ControllerBaseExt, IDatabaseController
    {
        /// <summary>
        /// Chunk size in bytes for DownloadBackup. It is both the length asked of the proxy and the
        /// full-chunk size whose absence ends the read loop.
        /// </summary>
        private const int FileBufferLenght = 5000000;

        /// <summary>
        /// Read only by IsSaveBackupToServerFolderEnabled to look up per-user database policy
        /// settings.
        /// </summary>
        private readonly UserSettingsService _userSettingsService;
        public DatabaseController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService) : base(proxies, authorizedUser)
        {
            _userSettingsService = userSettingsService;
        }

        [HttpPost]
        public async Task<SqlDatabaseUi[]> GetSqlDatabases(int packageId, ResourceGroupsUi? resourceGroups, bool recursive)
        {
            // The resource group arrives as a nullable enum and WebMapper turns it into the group
            // name string that the proxy expects.
            var groupName = WebMapper.ToStringValue(resourceGroups);
            var list = await Proxies.DatabaseServers.GetSqlDatabasesAsync(packageId, groupName, recursive);
            return WebMapper.ToArray(list, WebMapper.ToSqlDatabaseUi);
        }

        [HttpPost]
        public async Task<SqlDatabaseUi> GetSqlDatabase(int databaseId)
        {
            var database = await Proxies.DatabaseServers.GetSqlDatabaseAsync(databaseId);
            return WebMapper.ToSqlDatabaseUi(database);
        }

        [HttpPost]
        public async Task AddSqlUser(SqlUserUi sqlUserUi)
        {
            var resourceGroup = WebMapper.ToStringValue(sqlUserUi.ResourceGroup);
            var sqlUser = WebMapper.ToSqlUser(sqlUserUi);
            // A new user has no stored password to keep, so useExisting is fixed to false and the
            // client's UseExistingPassword flag is ignored here.
            sqlUser.Password = StoredSecret.KeepOrReplace(useExisting: false, sqlUserUi.Password);

            // The package id comes from the mapped DTO, not from a separate argument, so the
            // client must fill PackageId in the body.
            var result = await Proxies.DatabaseServers.AddSqlUserAsync(sqlUser.PackageId, sqlUser, resourceGroup);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task UpdateSqlUser(SqlUserUi sqlUserUi)
        {
            var sqlUser = WebMapper.ToSqlUser(sqlUserUi);
            // Unlike AddSqlUser, the client's flag is used here. The read endpoints set that flag
            // from StoredSecret.IsStored, so an unchanged form can keep the existing password.
            sqlUser.Password = StoredSecret.KeepOrReplace(sqlUserUi.UseExistingPassword, sqlUserUi.Password);

            var result = await Proxies.DatabaseServers.UpdateSqlUserAsync(sqlUser.Id, sqlUser);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task DeleteSqlUser(int sqlUserId)
        {
            var result = await Proxies.DatabaseServers.DeleteSqlUserAsync(sqlUserId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task UpdateSqlUserHosts(int sqlUserId, string[] hosts)
        {
            var result = await Proxies.DatabaseServers.UpdateSqlUserHostsAsync(sqlUserId, hosts);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task<SqlUserUi[]> GetSqlUsersByDatabaseId(int packageId, int databaseId)
        {
            // The database is loaded first because its GroupName and its Users name list decide
            // which of the package's users are returned.
            var database = await Proxies.DatabaseServers.GetSqlDatabaseAsync(databaseId);
            var users = await Proxies.DatabaseServers.GetSqlUsersAsync(packageId, database.GroupName, false);
            // Users are filtered by name against the database's user list. Example: package users
            // A, B and C with database.Users holding only B gives a result of just B.
            var restrictedSqlUsers = users.Where(user => database.Users.Contains(user.Name)).ToArray();

            return MapSqlUsers(restrictedSqlUsers);

        }

        /// <summary>
        /// The loop indexes the source array and the mapped array with the same i, so it relies on
        /// WebMapper.ToArray giving one element per input, in the same order.
        /// </summary>
        private SqlUserUi[] MapSqlUsers(SqlUser[] sqlUsers)
        {
            var sqlUserUis = WebMapper.ToArray(sqlUsers, WebMapper.ToSqlUserUi);
            for (var i = 0; i < sqlUserUis.Length; i++)
            {
                // UseExistingPassword is recomputed from the stored password and the entity's own
                // flag, so the client knows whether leaving the password blank keeps it.
                sqlUserUis[i].UseExistingPassword = StoredSecret.IsStored(sqlUsers[i].Password, sqlUsers[i].UseExistingPassword);
            }
            return sqlUserUis;
        }

        [HttpPost]
        public async Task<DatabaseBrowserConfigurationUi> GetDatabaseBrowserConfiguration(int packageId, ResourceGroupsUi group)
        {
            var databaseBrowserConfiguration = await Proxies.DatabaseServers.GetDatabaseBrowserConfigurationAsync(packageId, WebMapper.ToStringValue(group));
            return WebMapper.ToDatabaseBrowserConfigurationUi(databaseBrowserConfiguration);
        }

        [HttpPost]
        public async Task<DatabaseBrowserConfigurationUi> GetViewModeConfiguration(int packageId, ResourceGroupsUi group, string dbUsername)
        {
            var resourceGroup = WebMapper.ToStringValue(group);
            // This gets the logon script for one database user and maps it into the same UI type
            // as GetDatabaseBrowserConfiguration.
            var databaseBrowserConfiguration = await Proxies.DatabaseServers.GetDatabaseBrowserLogonScriptAsync(packageId, resourceGroup, dbUsername);
            return WebMapper.ToDatabaseBrowserConfigurationUi(databaseBrowserConfiguration);
        }

        [HttpPost]
        public async Task<SqlUserUi[]> GetSqlUsers(int packageId, ResourceGroupsUi group)
        {
            var sqlUsers = await Proxies.DatabaseServers.GetSqlUsersAsync(packageId, WebMapper.ToStringValue(group), false);
            return MapSqlUsers(sqlUsers);
        }

        [HttpPost]
        public async Task<SqlUserUi> GetSqlUser(int dbUserId)
        {
            var sqlUser = await Proxies.DatabaseServers.GetSqlUserAsync(dbUserId);
            var sqlUserUi = WebMapper.ToSqlUserUi(sqlUser);
            // The null-conditional operators let a null user reach IsStored as a null password
            // with a false flag instead of throwing here.
            sqlUserUi.UseExistingPassword = StoredSecret.IsStored(sqlUser?.Password, sqlUser?.UseExistingPassword ?? false);
            return sqlUserUi;
        }

        [HttpPost]
        public async Task<ApplicationPoolUserInfoUi[]> GetApplicationPoolUsers(int packageId, ResourceGroupsUi group)
        {
            var resourceGroup = WebMapper.ToStringValue(group);
            var applicationPoolUserInfos = await Proxies.DatabaseServers.GetApplicationPoolUsersAsync(packageId, resourceGroup);
            // Lists the application pool users that the proxy reports for the package and resource
            // group.
            return WebMapper.ToArray(applicationPoolUserInfos, WebMapper.ToApplicationPoolUserInfoUi);
        }

        [HttpPost]
        public async Task<bool> IsMsSqlWebsiteApplicationPoolUsersEnabled()
        {
            bool enabled = await Proxies.Users.IsMsSqlWebsiteApplicationPoolUsersEnabledAsync();
            return enabled;
        }

        [HttpPost]
        public async Task TruncateSqlDatabase(int databaseId)
        {
            var result = await Proxies.DatabaseServers.TruncateSqlDatabaseAsync(databaseId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task AddSqlDatabase(SqlDatabaseUi sqlDatabaseUi, ResourceGroupsUi resourceGroup)
        {
            var sqlDatabase = WebMapper.ToSqlDatabase(sqlDatabaseUi);
            var resourceGroupValue = WebMapper.ToStringValue(resourceGroup);

            var result = await Proxies.DatabaseServers.AddSqlDatabaseAsync(sqlDatabase.PackageId, sqlDatabase, resourceGroupValue);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task UpdateSqlDatabase(SqlDatabaseUi sqlDatabaseUi)
        {
            var sqlDatabase = WebMapper.ToSqlDatabase(sqlDatabaseUi);

            var result = await Proxies.DatabaseServers.UpdateSqlDatabaseAsync(sqlDatabase.Id, sqlDatabase);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task DeleteSqlDatabase(int databaseId)
        {
            var result = await Proxies.DatabaseServers.DeleteSqlDatabaseAsync(databaseId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task<MySqlServiceHostConfigUi> GetMySqlServiceHostConfig(int packageId, ResourceGroupsUi resourceGroup)
        {
            var resourceGroupValue = WebMapper.ToStringValue(resourceGroup);

            var result = await Proxies.DatabaseServers.GetMySqlServiceHostConfigAsync(packageId, resourceGroupValue);
            // A null AllowedHosts from the proxy is replaced with an empty array, so the client
            // always gets an array.
            var hostConfigUi = new MySqlServiceHostConfigUi
            {
                Restricted = result.Restricted,
                AllowedHosts = result.AllowedHosts ?? []
            };
            return hostConfigUi;
        }

        [HttpPost]
        public async Task SyncMySqlServiceUserHosts(int serviceId)
        {
            await Proxies.DatabaseServers.SyncServiceUserHostsAsync(serviceId);
        }

        [HttpPost]
        public async Task<bool> IsSaveBackupToServerFolderEnabled(int userId, ResourceGroupsUi resourceGroup)
        {
            UserSettings? settings;
            // The policy is picked from the enum member's name. Any member whose name starts with
            // "MySql", in any case, reads the MySQL policy, and every other group reads the MSSQL
            // policy.
            if (resourceGroup.ToString().StartsWith("MySql", System.StringComparison.OrdinalIgnoreCase))
            {
                settings = await _userSettingsService.GetUserSettings(userId, UserSettings.MYSQL_POLICY);
            }
            else
            {
                settings = await _userSettingsService.GetUserSettings(userId, UserSettings.MSSQL_POLICY);
            }

            // False is returned when the settings are null, the key is missing, or its value does
            // not parse as a boolean. Only a parsable "true" gives true.
            return bool.TryParse(settings?[UserSettings.DB_POLICY_SAVE_BACKUP_TO_DISK], out var result) && result;
        }

        [HttpPost]
        public async Task<string> BackupSqlDatabase(int databaseId, string backupName, bool zipBackup, bool download,
            string folderPath, bool isBacpac)
        {
            // The proxy's string result is returned unchanged. The chunk endpoints and
            // DownloadBackup take a backup path as input.
            var result = await Proxies.DatabaseServers.BackupSqlDatabaseAsync(databaseId, backupName, zipBackup, download,
                folderPath, isBacpac);
            return result;
        }

        [HttpPost]
        public async Task<byte[]> GetSqlBackupBinaryChunk(int databaseId, string filePath, int offset, int lenght)
        {
            // Returns at most lenght bytes read from offset in the backup file. DownloadBackup
            // treats a shorter result as the end of the file.
            var result = await Proxies.DatabaseServers.GetSqlBackupBinaryChunkAsync(databaseId, filePath, offset, lenght);
            return result;
        }

        [HttpPost]
        public async Task<string> AppendSqlBackupBinaryChunk(int databaseId, string fileName, string path, byte[] buffer)
        {
            // Adds the buffer to a file on the database server and passes back the proxy's string
            // result.
            var result = await Proxies.DatabaseServers.AppendSqlBackupBinaryChunkAsync(databaseId, fileName, path, buffer);
            return result;
        }

        [HttpPost]
        public async Task RestoreSqlDatabaseFromUploadedFiles(int databaseId, string[] uploadedFiles)
        {
            // The same restore call serves both sources: uploaded files are passed here and the
            // package-file argument is null. The package-file restore below does the reverse.
            var result = await Proxies.DatabaseServers.RestoreSqlDatabaseAsync(databaseId, uploadedFiles, null);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }

        }

        [HttpPost]
        public async Task RestoreSqlDatabaseFromPackageFiles(int databaseId, string[] packageFiles)
        {
            var result = await Proxies.DatabaseServers.RestoreSqlDatabaseAsync(databaseId, null, packageFiles);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        /// <summary>
        /// The backup path is carried as a route segment, so it must reach here as one escaped
        /// segment.
        /// </summary>
        [HttpGet("{databaseId}/{backupPath}")]
        public async Task<IActionResult> DownloadBackup(int databaseId, string backupPath)
        {
            // The page escapes the path into one segment; routing leaves its escaped slashes (%2F) as they are.
            backupPath = Uri.UnescapeDataString(backupPath);
            // Offset advances by the full chunk size after each read. That keeps the requested
            // ranges contiguous while every chunk except the last comes back full.
            var offset = 0;

            // The whole backup is buffered in memory before anything is sent.
            var ms = new MemoryStream();

            byte[] buffer;
            // The loop stops on the first chunk shorter than FileBufferLenght. Example: a
            // 12,000,000-byte file reads 5,000,000, 5,000,000 and then 2,000,000 bytes and stops.
            // A file of exactly 10,000,000 bytes needs a third read that returns zero bytes.
            do
            {
                buffer = await Proxies.DatabaseServers.GetSqlBackupBinaryChunkAsync(databaseId, backupPath, offset, FileBufferLenght);

                await ms.WriteAsync(buffer, 0, buffer.Length);

                offset += FileBufferLenght;
            } while (buffer.Length == FileBufferLenght);

            // The stream is rewound after writing so the file result reads it from the start
            // rather than from the end.
            ms.Position = 0;

            // The download name comes from the last part of the unescaped path.
            var filename = Path.GetFileName(backupPath);
            
            return File(ms, "application/octet-stream", filename);
        }

        [HttpPost]
        public async Task SuspendDatabase(int databaseId)
        {
            var result = await Proxies.DatabaseServers.SuspendDatabaseAsync(databaseId);
            // Uses the helper's combined check-and-throw instead of the separate IsError and
            // CreateApiException calls used elsewhere.
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        [HttpPost]
        public async Task ActivateDatabase(int databaseId)
        {
            var result = await Proxies.DatabaseServers.ResumeDatabaseAsync(databaseId);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        [HttpPost]
        public async Task<DatabaseStateUi> GetDatabaseState(int databaseId)
        {
            var result = await Proxies.DatabaseServers.GetDatabaseStateAsync(databaseId);
            // The proxy's state is converted to the UI enum through MapEnum.
            return result.MapEnum<DatabaseStateUi>();
        }

        [HttpPost]
        public async Task<Dictionary<int, DatabaseStateUi>> GetDatabaseStates(int packageId, ResourceGroupsUi group,
            int[] databaseIds)
        {
            var groupName = WebMapper.ToStringValue(group);

            var result = await Proxies.DatabaseServers.GetDatabaseStatesAsync(packageId, groupName, databaseIds);

            // The cast keeps the underlying numeric value, so each proxy state maps to the
            // DatabaseStateUi member with the same number. Keys stay as the database ids returned
            // by the proxy.
            return result.ToDictionary(x => x.Key, x => (DatabaseStateUi)x.Value);
        }

    }
}
