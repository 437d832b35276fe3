/*
 * Gives the client a typed implementation of IDatabaseController. Every method turns its arguments
 * into a POST through the Post helpers inherited from ProxyBase, sent to "Database/Database/"
 * followed by the method's own name. Methods that take a lone id send that int as the body,
 * methods with several arguments wrap them in an anonymous object, and the parameterless check
 * sends an empty object. Every operation comes as a pair of overloads that build the same route
 * and body; the second also passes a cancellation token and timeout on to Post. The class keeps no
 * state of its own beyond what its constructor hands to the base.
 */
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Database;

/// <summary>
/// The primary constructor passes the HTTP client factory and navigation manager straight to
/// ProxyBase, typed on IDatabaseController. The class adds no fields, so how clients are created
/// and where requests are sent is decided in the base.
/// </summary>
public class DatabaseProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IDatabaseController>(httpClientFactory, navigationManager), IDatabaseController
{
    /// <summary>
    /// The route is "Database/Database/" plus nameof of the method, so this posts to
    /// "Database/Database/GetSqlDatabases". Renaming the method renames the route, and both
    /// overloads change together because they use the same nameof. The anonymous object's property
    /// names (PackageId, ResourceGroups, Recursive) are the names the request body carries, so
    /// renaming one changes what is sent. resourceGroups may be null and goes into the body as is.
    /// </summary>
    public async Task<SqlDatabaseUi[]> GetSqlDatabases(int packageId, ResourceGroupsUi? resourceGroups, bool recursive)
        => await Post<SqlDatabaseUi[]>("Database/Database/" + nameof(GetSqlDatabases), new
    {
        PackageId = packageId,
        ResourceGroups = resourceGroups ,
        Recursive = recursive
    });
    /// <summary>
    /// Same route and body as the overload above. The nullable cancellation token and timeout are
    /// only forwarded to Post, which decides what a null for either means.
    /// </summary>
    public async Task<SqlDatabaseUi[]> GetSqlDatabases(int packageId, ResourceGroupsUi? resourceGroups, bool recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<SqlDatabaseUi[]>("Database/Database/" + nameof(GetSqlDatabases), new
        {
            PackageId = packageId,
            ResourceGroups = resourceGroups,
            Recursive = recursive
        },cancellationToken, timeout);

    /// <summary>
    /// The bare databaseId is the whole body, not wrapped in an object, so GetSqlDatabase(42) posts
    /// the value 42 to "Database/Database/GetSqlDatabase". The result type is nullable, so callers
    /// must handle a null database.
    /// </summary>
    public async Task<SqlDatabaseUi?> GetSqlDatabase(int databaseId)
        => await Post<SqlDatabaseUi?>("Database/Database/" + nameof(GetSqlDatabase), databaseId);
    public async Task<SqlDatabaseUi?> GetSqlDatabase(int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<SqlDatabaseUi?>("Database/Database/" + nameof(GetSqlDatabase), databaseId ,cancellationToken, timeout);

    /// <summary>
    /// Methods with no result use the Post overload without a type argument, and here the whole
    /// SqlUserUi is sent as the body.
    /// </summary>
    public async Task AddSqlUser(SqlUserUi sqlUserUi)
        => await Post("Database/Database/" + nameof(AddSqlUser), sqlUserUi);
    public async Task AddSqlUser(SqlUserUi sqlUserUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(AddSqlUser), sqlUserUi, cancellationToken, timeout);

    public async Task UpdateSqlUser(SqlUserUi sqlUserUi)
        => await Post("Database/Database/" + nameof(UpdateSqlUser), sqlUserUi);
    public async Task UpdateSqlUser(SqlUserUi sqlUserUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(UpdateSqlUser), sqlUserUi, cancellationToken, timeout);

    /// <summary>
    /// As with the other single-id calls, the int is sent unwrapped.
    /// </summary>
    public async Task DeleteSqlUser(int sqlUserId)
        => await Post("Database/Database/" + nameof(DeleteSqlUser), sqlUserId);
    public async Task DeleteSqlUser(int sqlUserId, CancellationToken ? cancellationToken , TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(DeleteSqlUser), sqlUserId, cancellationToken, timeout);

    /// <summary>
    /// The user id and the host list travel together in one body. For example,
    /// UpdateSqlUserHosts(7, new[] { "localhost" }) sends SqlUserId 7 and a Hosts array with one
    /// entry; the array is passed along as given, whether it is empty or null.
    /// </summary>
    public async Task UpdateSqlUserHosts(int sqlUserId, string[] hosts)
        => await Post("Database/Database/" + nameof(UpdateSqlUserHosts), new
        {
            SqlUserId = sqlUserId,
            Hosts = hosts
        });

    public async Task UpdateSqlUserHosts(int sqlUserId, string[] hosts, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(UpdateSqlUserHosts), new
        {
            SqlUserId = sqlUserId,
            Hosts = hosts
        },cancellationToken, timeout);

    /// <summary>
    /// The trailing comma after DatabaseId is allowed by C#, and the body still has only the two
    /// properties PackageId and DatabaseId.
    /// </summary>
    public async Task<SqlUserUi[]> GetSqlUsersByDatabaseId(int packageId, int databaseId)
        => await Post<SqlUserUi[]>("Database/Database/" + nameof(GetSqlUsersByDatabaseId), new
        {
            PackageId = packageId,
            DatabaseId = databaseId,
        });
    public async Task<SqlUserUi[]> GetSqlUsersByDatabaseId(int packageId, int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<SqlUserUi[]>("Database/Database/" + nameof(GetSqlUsersByDatabaseId), new
        {
            PackageId = packageId,
            DatabaseId = databaseId,
        }, cancellationToken, timeout);

    /// <summary>
    /// Here the group property is called Group, while GetSqlDatabases uses ResourceGroups and
    /// AddSqlDatabase uses ResourceGroup. Each body keeps the name its own call uses, so copying a
    /// body shape from one method to another would change the property name sent.
    /// </summary>
    public async Task<DatabaseBrowserConfigurationUi> GetDatabaseBrowserConfiguration(int packageId, ResourceGroupsUi group)
        => await Post<DatabaseBrowserConfigurationUi>("Database/Database/" + nameof(GetDatabaseBrowserConfiguration), new
        {
            PackageId = packageId,
            Group = group
        });
    public async Task<DatabaseBrowserConfigurationUi> GetDatabaseBrowserConfiguration(int packageId, ResourceGroupsUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
    => await Post<DatabaseBrowserConfigurationUi>("Database/Database/" + nameof(GetDatabaseBrowserConfiguration), new
    {
        PackageId = packageId,
        Group = group
    }, cancellationToken, timeout);

    /// <summary>
    /// Sends the same PackageId and Group as GetDatabaseBrowserConfiguration plus DbUsername, and
    /// reads the same DatabaseBrowserConfigurationUi type back.
    /// </summary>
    public async Task<DatabaseBrowserConfigurationUi> GetViewModeConfiguration(int packageId, ResourceGroupsUi group, string dbUsername)
        => await Post<DatabaseBrowserConfigurationUi>("Database/Database/" + nameof(GetViewModeConfiguration), new
        {
            PackageId = packageId,
            Group = group,
            DbUsername = dbUsername
        });
    public async Task<DatabaseBrowserConfigurationUi> GetViewModeConfiguration(int packageId, ResourceGroupsUi group, string dbUsername, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<DatabaseBrowserConfigurationUi>("Database/Database/" + nameof(GetViewModeConfiguration), new
        {
            PackageId = packageId,
            Group = group,
            DbUsername = dbUsername
        }, cancellationToken, timeout);

    public async Task<SqlUserUi[]> GetSqlUsers(int packageId, ResourceGroupsUi group)
        => await Post<SqlUserUi[]>("Database/Database/" + nameof(GetSqlUsers), new
        {
            PackageId = packageId,
            Group = group,
        });
    public async Task<SqlUserUi[]> GetSqlUsers(int packageId, ResourceGroupsUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<SqlUserUi[]>("Database/Database/" + nameof(GetSqlUsers), new
        {
            PackageId = packageId,
            Group = group,
        }, cancellationToken, timeout);

    /// <summary>
    /// A single-id call with a nullable result; the id is sent unwrapped.
    /// </summary>
    public async Task<SqlUserUi?> GetSqlUser(int dbUserId)
        => await Post<SqlUserUi?>("Database/Database/" + nameof(GetSqlUser), dbUserId);
    public async Task<SqlUserUi?> GetSqlUser(int dbUserId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<SqlUserUi?>("Database/Database/" + nameof(GetSqlUser), dbUserId, cancellationToken, timeout);

    public async Task<ApplicationPoolUserInfoUi[]> GetApplicationPoolUsers(int packageId, ResourceGroupsUi group)
        => await Post<ApplicationPoolUserInfoUi[]>("Database/Database/" + nameof(GetApplicationPoolUsers), new
        {
            PackageId = packageId,
            Group = group 
        });
    public async Task<ApplicationPoolUserInfoUi[]> GetApplicationPoolUsers(int packageId, ResourceGroupsUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ApplicationPoolUserInfoUi[]>("Database/Database/" + nameof(GetApplicationPoolUsers), new
        {
            PackageId = packageId,
            Group = group
        }, cancellationToken, timeout);

    /// <summary>
    /// Takes no arguments but still posts, sending an empty anonymous object as the body rather
    /// than no body, and reads a bool back.
    /// </summary>
    public async Task<bool> IsMsSqlWebsiteApplicationPoolUsersEnabled()
        => await Post<bool>("Database/Database/" + nameof(IsMsSqlWebsiteApplicationPoolUsersEnabled), new { });
    public async Task<bool> IsMsSqlWebsiteApplicationPoolUsersEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Database/Database/" + nameof(IsMsSqlWebsiteApplicationPoolUsersEnabled), new { }, cancellationToken, timeout);

    /// <summary>
    /// The database id alone forms the body, and the method completes only when the awaited Post
    /// does.
    /// </summary>
    public async Task TruncateSqlDatabase(int databaseId)
        => await Post("Database/Database/" + nameof(TruncateSqlDatabase), databaseId);
    public async Task TruncateSqlDatabase(int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(TruncateSqlDatabase), databaseId, cancellationToken, timeout);

    /// <summary>
    /// The whole SqlDatabaseUi is nested under the SqlDatabaseUi property next to ResourceGroup.
    /// UpdateSqlDatabase differs: it sends the SqlDatabaseUi itself as the body.
    /// </summary>
    public async Task AddSqlDatabase(SqlDatabaseUi sqlDatabaseUi, ResourceGroupsUi resourceGroup)
        => await Post("Database/Database/" + nameof(AddSqlDatabase), new
        {
            SqlDatabaseUi = sqlDatabaseUi,
            ResourceGroup = resourceGroup
        });
    public async Task AddSqlDatabase(SqlDatabaseUi sqlDatabaseUi, ResourceGroupsUi resourceGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(AddSqlDatabase), new
        {
            SqlDatabaseUi = sqlDatabaseUi,
            ResourceGroup = resourceGroup
        }, cancellationToken, timeout);

    public async Task UpdateSqlDatabase(SqlDatabaseUi sqlDatabaseUi)
        => await Post("Database/Database/" + nameof(UpdateSqlDatabase), sqlDatabaseUi);
    public async Task UpdateSqlDatabase(SqlDatabaseUi sqlDatabaseUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(UpdateSqlDatabase), sqlDatabaseUi, cancellationToken, timeout);

    /// <summary>
    /// Deletes by id, and the id is the whole body.
    /// </summary>
    public async Task DeleteSqlDatabase(int databaseId)
        => await Post("Database/Database/" + nameof(DeleteSqlDatabase), databaseId);
    public async Task DeleteSqlDatabase(int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(DeleteSqlDatabase), databaseId, cancellationToken, timeout);

    /// <summary>
    /// The group goes under the property name ResourceGroup here.
    /// </summary>
    public async Task<MySqlServiceHostConfigUi> GetMySqlServiceHostConfig(int packageId, ResourceGroupsUi resourceGroup)
        => await Post<MySqlServiceHostConfigUi>("Database/Database/" + nameof(GetMySqlServiceHostConfig), new
        {
            PackageId = packageId,
            ResourceGroup = resourceGroup
        });
    public async Task<MySqlServiceHostConfigUi> GetMySqlServiceHostConfig(int packageId, ResourceGroupsUi resourceGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<MySqlServiceHostConfigUi>("Database/Database/" + nameof(GetMySqlServiceHostConfig), new
        {
            PackageId = packageId,
            ResourceGroup = resourceGroup
        }, cancellationToken, timeout);

    /// <summary>
    /// The service id is sent unwrapped, and no result is read back.
    /// </summary>
    public async Task SyncMySqlServiceUserHosts(int serviceId)
        => await Post("Database/Database/" + nameof(SyncMySqlServiceUserHosts), serviceId);
    public async Task SyncMySqlServiceUserHosts(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(SyncMySqlServiceUserHosts), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Unlike most calls here, the body carries UserId rather than PackageId, next to
    /// ResourceGroup.
    /// </summary>
    public async Task<bool> IsSaveBackupToServerFolderEnabled(int userId, ResourceGroupsUi resourceGroup)
        => await Post<bool>("Database/Database/" + nameof(IsSaveBackupToServerFolderEnabled), new
        {
            UserId = userId,
            ResourceGroup = resourceGroup
        });
    public async Task<bool> IsSaveBackupToServerFolderEnabled(int userId, ResourceGroupsUi resourceGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Database/Database/" + nameof(IsSaveBackupToServerFolderEnabled), new
        {
            UserId = userId,
            ResourceGroup = resourceGroup
        }, cancellationToken, timeout);

    /// <summary>
    /// All six arguments are packed into one body under their own names, and the reply is read as a
    /// string. The proxy does nothing with zipBackup, download, folderPath or isBacpac except pass
    /// them on.
    /// </summary>
    public async Task<string> BackupSqlDatabase(int databaseId, string backupName, bool zipBackup, bool download, string folderPath, bool isBacpac)
        => await Post<string>("Database/Database/" + nameof(BackupSqlDatabase), new
        {
            DatabaseId = databaseId,
            BackupName = backupName,
            ZipBackup = zipBackup,
            Download = download,
            FolderPath = folderPath,
            IsBacpac = isBacpac
        });
    public async Task<string> BackupSqlDatabase(int databaseId, string backupName, bool zipBackup, bool download, string folderPath, bool isBacpac, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Database/Database/" + nameof(BackupSqlDatabase), new
        {
            DatabaseId = databaseId,
            BackupName = backupName,
            ZipBackup = zipBackup,
            Download = download,
            FolderPath = folderPath,
            IsBacpac = isBacpac
        }, cancellationToken, timeout);

    /// <summary>
    /// Reads back a byte array for the given offset and length within filePath. The body property
    /// is spelled Lenght, like the parameter, so changing that spelling changes the name sent. Each
    /// call makes exactly one request, so reading several chunks takes one call per offset, chosen
    /// by the caller.
    /// </summary>
    public async Task<byte[]> GetSqlBackupBinaryChunk(int databaseId, string filePath, int offset, int lenght)
        => await Post<byte[]>("Database/Database/" + nameof(GetSqlBackupBinaryChunk), new
        {
            DatabaseId = databaseId,
            FilePath = filePath,
            Offset = offset,
            Lenght = lenght
        });
    public async Task<byte[]> GetSqlBackupBinaryChunk(int databaseId, string filePath, int offset, int lenght, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<byte[]>("Database/Database/" + nameof(GetSqlBackupBinaryChunk), new
        {
            DatabaseId = databaseId,
            FilePath = filePath,
            Offset = offset,
            Lenght = lenght
        }, cancellationToken, timeout);

    /// <summary>
    /// Sends the buffer together with the file name and path in one body and reads a string back.
    /// Each call posts one buffer, so sending data in several pieces takes a sequence of such
    /// calls.
    /// </summary>
    public async Task<string> AppendSqlBackupBinaryChunk(int databaseId, string fileName, string path, byte[] buffer)
        => await Post<string>("Database/Database/" + nameof(AppendSqlBackupBinaryChunk), new
        {
            DatabaseId = databaseId,
            FileName = fileName,
            Path = path,
            Buffer = buffer
        });
    public async Task<string> AppendSqlBackupBinaryChunk(int databaseId, string fileName, string path, byte[] buffer, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Database/Database/" + nameof(AppendSqlBackupBinaryChunk), new
        {
            DatabaseId = databaseId,
            FileName = fileName,
            Path = path,
            Buffer = buffer
        }, cancellationToken, timeout);

    /// <summary>
    /// Sends the list of uploaded file names under UploadedFiles, with the array forwarded
    /// unchanged.
    /// </summary>
    public async Task RestoreSqlDatabaseFromUploadedFiles(int databaseId, string[] uploadedFiles)
        => await Post("Database/Database/" + nameof(RestoreSqlDatabaseFromUploadedFiles), new
        {
            DatabaseId = databaseId,
            UploadedFiles = uploadedFiles
        });
    public async Task RestoreSqlDatabaseFromUploadedFiles(int databaseId, string[] uploadedFiles, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(RestoreSqlDatabaseFromUploadedFiles), new
        {
            DatabaseId = databaseId,
            UploadedFiles = uploadedFiles
        }, cancellationToken, timeout);

    /// <summary>
    /// Has the same shape as the uploaded-files restore, but the array goes under PackageFiles, so
    /// the two calls differ in both route and property name.
    /// </summary>
    public async Task RestoreSqlDatabaseFromPackageFiles(int databaseId, string[] packageFiles)
        => await Post("Database/Database/" + nameof(RestoreSqlDatabaseFromPackageFiles), new
        {
            DatabaseId = databaseId,
            PackageFiles = packageFiles
        });
    public async Task RestoreSqlDatabaseFromPackageFiles(int databaseId, string[] packageFiles, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(RestoreSqlDatabaseFromPackageFiles), new
        {
            DatabaseId = databaseId,
            PackageFiles = packageFiles
        }, cancellationToken, timeout);

    /// <summary>
    /// Suspend and its counterpart ActivateDatabase each post only the database id, unwrapped.
    /// </summary>
    public async Task SuspendDatabase(int databaseId)
        => await Post("Database/Database/" + nameof(SuspendDatabase), databaseId);
    public async Task SuspendDatabase(int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(SuspendDatabase), databaseId, cancellationToken, timeout);

    public async Task ActivateDatabase(int databaseId)
        => await Post("Database/Database/" + nameof(ActivateDatabase), databaseId);
    public async Task ActivateDatabase(int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Database/Database/" + nameof(ActivateDatabase), databaseId, cancellationToken, timeout);

    /// <summary>
    /// Reads a single DatabaseStateUi for one database id, sent unwrapped.
    /// </summary>
    public async Task<DatabaseStateUi> GetDatabaseState(int databaseId)
        => await Post<DatabaseStateUi>("Database/Database/" + nameof(GetDatabaseState), databaseId);
    public async Task<DatabaseStateUi> GetDatabaseState(int databaseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<DatabaseStateUi>("Database/Database/" + nameof(GetDatabaseState), databaseId, cancellationToken, timeout);

    /// <summary>
    /// Sends every id in databaseIds in one request, together with PackageId and Group, instead of
    /// one GetDatabaseState call per id. The reply is read as a dictionary from int to
    /// DatabaseStateUi.
    /// </summary>
    public async Task<Dictionary<int, DatabaseStateUi>> GetDatabaseStates(int packageId, ResourceGroupsUi group, int[] databaseIds)
        => await Post<Dictionary<int, DatabaseStateUi>>("Database/Database/" + nameof(GetDatabaseStates), new
        {
            PackageId = packageId,
            Group = group,
            DatabaseIds = databaseIds
        });
    /// <summary>
    /// Same batch body as the overload above, with the token and timeout forwarded.
    /// </summary>
    public async Task<Dictionary<int, DatabaseStateUi>> GetDatabaseStates(int packageId, ResourceGroupsUi group, int[] databaseIds, CancellationToken? cancellationToken ,TimeSpan? timeout)
        => await Post<Dictionary<int, DatabaseStateUi>>("Database/Database/" + nameof(GetDatabaseStates), new
        {
            PackageId = packageId,
            Group = group,
            DatabaseIds = databaseIds
        }, cancellationToken, timeout);
}
