using System.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Database;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Database;
using TalleRex.Providers.Base.OS;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's MySQL databases and logins on the provider of its MySQL service, through Core.Server on loopback with a
/// recording database provider: the databases page's database and login, the group's quota, the hosts that the
/// service allows, and the refusals.
/// </summary>
public class DatabaseServerServiceTests : IAsyncLifetime
{
    private const string Password = "sql-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await _core.DisposeAsync();

    /// <summary>Customers alpha (a space with the MySQL service, one database allowed, hosts restricted) and bravo.</summary>
    private (int Alpha, int Bravo, int Space) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var mysql = context.ResourceGroups.Single(g => g.GroupName == "MySQL");
        var server = new ServersEntity { ServerName = "sql01", ServerUrl = _url, Password = Password };
        context.AddRange(alpha, bravo, server);
        context.SaveChanges();
        var provider = new ProvidersEntity { GroupID = mysql.GroupID, ProviderName = "MySQL", DisplayName = "MySQL", ProviderType = typeof(RecordingSqlProvider).AssemblyQualifiedName };
        var quota = context.Quotas.Single(q => q.QuotaName == "MySQL.Databases");
        context.Add(provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "MySQL" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.AddRange(
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "ChkAccessSpecifiedHosts", PropertyValue = "True" },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "AllowedHosts", PropertyValue = "10.0.0.5,web01" },
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = mysql.GroupID },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 1 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "MySQL.Users").QuotaID, QuotaValue = 5 });
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID, space.PackageID);
    }

    private static (ProxyProvider Proxies, DatabaseController Page) Portal(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new DatabaseController(proxies, new AuthorizedUserProvider(accessor, proxies), null!));
    }

    [Fact]
    public async Task A_database_and_its_login_made_from_the_databases_page_are_on_the_provider_and_a_second_database_is_past_the_quota()
    {
        using var db = new EsDatabase();
        var (alpha, _, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (_, page) = Portal(scope, alpha, "alpha");

        await page.AddSqlDatabase(new SqlDatabaseUi { PackageId = space, Name = "shop" }, ResourceGroupsUi.MySQL);
        await page.AddSqlUser(new SqlUserUi { PackageId = space, Name = "shop_user", Password = "Pa$$w0rd!", ResourceGroup = ResourceGroupsUi.MySQL, Databases = ["shop", "other"], Hosts = ["web01", "elsewhere"] });

        Assert.Equal("shop", Assert.IsType<SqlDatabase>(RecordingProvider.CallOf<RecordingSqlProvider>(nameof(IDatabaseServer.CreateDatabase))![0]).Name);
        var create = RecordingProvider.CallOf<RecordingSqlProvider>(nameof(IDatabaseServer.CreateUser))!;
        var login = Assert.IsType<SqlUser>(create[0]);
        Assert.Equal(("shop_user", "Pa$$w0rd!"), (login.Name, (string)create[1]!));
        Assert.Equal(["shop"], login.Databases);
        Assert.Equal(["web01"], login.Hosts);
        Assert.Equal("shop", Assert.Single(await page.GetSqlDatabases(space, ResourceGroupsUi.MySQL, false)).Name);
        Assert.Empty(await page.GetSqlDatabases(space, ResourceGroupsUi.MsSqlServer, false));

        await Assert.ThrowsAnyAsync<Exception>(() => page.AddSqlDatabase(new SqlDatabaseUi { PackageId = space, Name = "blog" }, ResourceGroupsUi.MySQL));
        Assert.Single(await page.GetSqlDatabases(space, ResourceGroupsUi.MySQL, false));
    }

    [Fact]
    public async Task A_backup_saved_to_a_folder_of_the_space_is_copied_there_from_the_database_server()
    {
        using var db = new EsDatabase();
        var (alpha, _, space) = Seed(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var os = context.ResourceGroups.Single(g => g.GroupName == "OS");
            var provider = new ProvidersEntity { GroupID = os.GroupID, ProviderName = "Windows", DisplayName = "Windows", ProviderType = typeof(RecordingOperatingSystem).AssemblyQualifiedName };
            context.Add(provider);
            context.SaveChanges();
            var service = new ServicesEntity { ServerID = context.Servers.Single().ServerID, ProviderID = provider.ProviderID, ServiceName = "OS" };
            context.Add(service);
            context.SaveChanges();
            context.AddRange(
                new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = @"C:\HostingSpaces" },
                new PackageServicesEntity { PackageID = space, ServiceID = service.ServiceID },
                new PackageResourcesEntity { PackageID = space, GroupID = os.GroupID });
            context.SaveChanges();
        }
        RecordingProvider.SetAnswer<RecordingOperatingSystem>(nameof(IOperatingSystem.CreatePackageFolder), @"C:\HostingSpaces\alpha");
        RecordingProvider.SetAnswer<RecordingSqlProvider>(nameof(IDatabaseServer.BackupDatabase), "/tmp/sql/shop.zip");
        RecordingProvider.SetAnswer<RecordingSqlProvider>(nameof(IDatabaseServer.GetTempFileBinaryChunk), new byte[] { 1, 2, 3 });
        using var user = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(user, alpha, "alpha");
        var itemId = await proxies.DatabaseServers.AddSqlDatabaseAsync(space, new SqlDatabase { Name = "shop" }, "MySQL");

        Assert.Equal(@"\backups\shop.zip", await page.BackupSqlDatabase(itemId, "shop", true, false, @"\backups", false));

        var append = RecordingProvider.CallOf<RecordingOperatingSystem>(nameof(IOperatingSystem.AppendFileBinaryContent))!;
        Assert.Equal(@"C:\HostingSpaces\alpha\backups\shop.zip", append[0]);
        Assert.Equal([1, 2, 3], (byte[])append[1]!);
        Assert.Equal("/tmp/sql/shop.zip", await page.BackupSqlDatabase(itemId, "shop", true, true, @"\backups", false));
    }

    [Fact]
    public async Task Another_customer_a_bad_name_and_a_taken_login_are_refused_and_a_deleted_database_leaves_the_space()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, space) = Seed(db);
        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var (proxies, _) = Portal(scope, bravo, "bravo");
            Assert.Equal(-55, await proxies.DatabaseServers.AddSqlDatabaseAsync(space, new SqlDatabase { Name = "x" }, "MySQL"));
        }
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var (proxies, _) = Portal(scope, alpha, "alpha");
            Assert.Equal(-1502, await proxies.DatabaseServers.AddSqlDatabaseAsync(space, new SqlDatabase { Name = "bad name;" }, "MySQL"));
            Assert.True(await proxies.DatabaseServers.AddSqlUserAsync(space, new SqlUser { Name = "app", Password = "p" }, "MySQL") > 0);
            Assert.Equal(-1501, await proxies.DatabaseServers.AddSqlUserAsync(space, new SqlUser { Name = "app", Password = "p" }, "MySQL"));

            var itemId = await proxies.DatabaseServers.AddSqlDatabaseAsync(space, new SqlDatabase { Name = "shop" }, "MySQL");
            RecordingProvider.SetAnswer<RecordingSqlProvider>(nameof(IDatabaseServer.DatabaseExists), true);
            try
            {
                Assert.Equal(0, await proxies.DatabaseServers.DeleteSqlDatabaseAsync(itemId));
            }
            finally
            {
                RecordingProvider.SetAnswer<RecordingSqlProvider>(nameof(IDatabaseServer.DatabaseExists), false);
            }
            Assert.Equal("shop", RecordingProvider.CallOf<RecordingSqlProvider>(nameof(IDatabaseServer.DeleteDatabase))![0]);
            Assert.Empty(await proxies.DatabaseServers.GetSqlDatabasesAsync(space, "MySQL", false));
        }
    }
}

/// <summary>A database server provider that records each call and answers what the test set for it.</summary>
public class RecordingSqlProvider : RecordingProvider, IDatabaseServer
{
    public bool CheckConnectivity(string databaseName, string username, string password) => Answer<bool>(nameof(CheckConnectivity), databaseName, username, password);
    public DataSet ExecuteSqlQuery(string databaseName, string commandText) => Answer<DataSet>(nameof(ExecuteSqlQuery), databaseName, commandText);
    public void ExecuteSqlNonQuery(string databaseName, string commandText) => Record(nameof(ExecuteSqlNonQuery), databaseName, commandText);
    public DataSet ExecuteSqlQuerySafe(string databaseName, string username, string password, string commandText) => Answer<DataSet>(nameof(ExecuteSqlQuerySafe), databaseName, username, password, commandText);
    public void ExecuteSqlNonQuerySafe(string databaseName, string username, string password, string commandText) => Record(nameof(ExecuteSqlNonQuerySafe), databaseName, username, password, commandText);
    public bool DatabaseExists(string databaseName) => Answer<bool>(nameof(DatabaseExists), databaseName);
    public string[] GetDatabases() => Answer<string[]>(nameof(GetDatabases));
    public SqlDatabase GetDatabase(string databaseName) => Answer<SqlDatabase>(nameof(GetDatabase), databaseName);
    public void CreateDatabase(SqlDatabase database) => Record(nameof(CreateDatabase), database);
    public void UpdateDatabase(SqlDatabase database) => Record(nameof(UpdateDatabase), database);
    public void DeleteDatabase(string databaseName) => Record(nameof(DeleteDatabase), databaseName);
    public void TruncateDatabase(string databaseName) => Record(nameof(TruncateDatabase), databaseName);
    public byte[] GetTempFileBinaryChunk(string path, long offset, int length) => Answer<byte[]>(nameof(GetTempFileBinaryChunk), path, offset, length);
    public string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk) => Answer<string>(nameof(AppendTempFileBinaryChunk), fileName, path, chunk);
    public string BackupDatabase(string databaseName, string backupName, bool zipBackup, bool isBacpac) => Answer<string>(nameof(BackupDatabase), databaseName, backupName, zipBackup, isBacpac);
    public void RestoreDatabase(string databaseName, string[] fileNames) => Record(nameof(RestoreDatabase), databaseName, fileNames);
    public bool UserExists(string userName) => Answer<bool>(nameof(UserExists), userName);
    public string[] GetUsers() => Answer<string[]>(nameof(GetUsers));
    public SqlUser GetUser(string username, string[] databases) => Answer<SqlUser>(nameof(GetUser), username, databases);
    public void CreateUser(SqlUser user, string password) => Record(nameof(CreateUser), user, password);
    public void UpdateUser(SqlUser user, string[] databases) => Record(nameof(UpdateUser), user, databases);
    public void DeleteUser(string username, string[] databases) => Record(nameof(DeleteUser), username, databases);
    public void ChangeUserPassword(string username, string password) => Record(nameof(ChangeUserPassword), username, password);
    public void UpdateUserHosts(SqlUser user) => Record(nameof(UpdateUserHosts), user);
    public string[] GetUserHosts(string username) => Answer<string[]>(nameof(GetUserHosts), username);
    public string[] GetUserDatabases(SqlUser user, string[] databasesArray) => Answer<string[]>(nameof(GetUserDatabases), user, databasesArray);
    public void RemoveApplicationPoolUserLogin(string appPoolUser) => Record(nameof(RemoveApplicationPoolUserLogin), appPoolUser);
    public void RemoveApplicationPoolUsersFromDatabase(string databaseName, List<string> appPoolUsers) => Record(nameof(RemoveApplicationPoolUsersFromDatabase), databaseName, appPoolUsers);
    public string GetPhpMyAdminLoginToken(SqlUser user) => Answer<string>(nameof(GetPhpMyAdminLoginToken), user);
    public string SuspendDatabase(string databaseName) => Answer<string>(nameof(SuspendDatabase), databaseName);
    public void ResumeDatabase(string databaseName, string providerStateData) => Record(nameof(ResumeDatabase), databaseName, providerStateData);
    public DatabaseState GetDatabaseState(string databaseName) => Answer<DatabaseState>(nameof(GetDatabaseState), databaseName);
    public DatabaseStateEntry[] GetDatabaseStates(string[] databaseNames) => Answer<DatabaseStateEntry[]>(nameof(GetDatabaseStates), databaseNames);
}
