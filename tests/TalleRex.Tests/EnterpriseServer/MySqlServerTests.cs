using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using TalleRex.Base.Access;
using MySqlServer = TalleRex.Core.Providers.Database.MySQL.MySqlServer;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Database;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;
using PackagePage = TalleRex.Core.WebPortal.Server.Controllers.Packages.PackageController;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Tests.WebPortalServer;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Database;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's MySQL databases and logins through Core.Server's MySQL provider on this machine's MariaDB, with the
/// administrator login that .ci/run sets up (TALLEREX_MYSQL_LOGIN / TALLEREX_MYSQL_PASSWORD).
/// </summary>
public class MySqlServerTests : IAsyncLifetime
{
    private const string Password = "sql-s3cret";
    private static readonly string Login = Environment.GetEnvironmentVariable("TALLEREX_MYSQL_LOGIN") ?? "tallerex";
    private static readonly string RootPassword = Environment.GetEnvironmentVariable("TALLEREX_MYSQL_PASSWORD") ?? "tallerex-mysql";
    private readonly string _suffix = Guid.NewGuid().ToString("N")[..8];
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await _core.DisposeAsync();

    private static List<string> Query(string sql, params object[] values)
    {
        using var connection = new MySqlConnection($"Server=127.0.0.1;Port=3306;User ID={Login};Password={RootPassword}");
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        foreach (var value in values)
            command.Parameters.Add(new MySqlParameter { Value = value });
        using var reader = command.ExecuteReader();
        var result = new List<string>();
        while (reader.Read())
            result.Add(reader.GetString(0));
        return result;
    }

    /// <summary>Customer alpha with a space on a MySQL service of the group's seeded MySQL provider, at this machine's
    /// MariaDB.</summary>
    private (int Alpha, int Space) Seed(EsDatabase db, string group = "MySQL")
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "sql01", ServerUrl = _url, Password = Password };
        context.AddRange(alpha, server);
        context.SaveChanges();
        var groupId = context.ResourceGroups.Single(g => g.GroupName == group).GroupID;
        var provider = context.Providers.Single(p => p.ProviderName == "MySQL" && p.GroupID == groupId);
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "MySQL" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        foreach (var (name, value) in new[] { ("InternalAddress", "127.0.0.1:3306"), ("RootLogin", Login), ("RootPassword", RootPassword) })
            context.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = name, PropertyValue = value });
        context.AddRange(
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = provider.GroupID },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == group + ".Databases").QuotaID, QuotaValue = 5 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == group + ".Users").QuotaID, QuotaValue = 5 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "MySQL.Backup").QuotaID, QuotaValue = 1 });
        context.SaveChanges();
        return (alpha.UserID, space.PackageID);
    }

    private static (ProxyProvider Proxies, DatabaseController Page, PackageQuotasController Quotas, PackagePage Lists) Portal(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var quotas = new PackageQuotasService(new PackageContextService(proxies, accessor), proxies, new Keys<PackageQuotasService>());
        return (proxies, new DatabaseController(proxies, new AuthorizedUserProvider(accessor, proxies), null!),
            new PackageQuotasController(quotas, proxies, new AuthorizedUserProvider(accessor, proxies)),
            new PackagePage(proxies, new AuthorizedUserProvider(accessor, proxies), null!, null!, null!));
    }

    /// <summary>The add-service page's check asks the provider with no settings: root with no password at localhost, which
    /// MariaDB refuses (its root signs in through the socket); a server that answers is installed, nothing answering is not.</summary>
    [Fact]
    public async Task The_add_service_check_finds_MariaDB_installed_though_it_refuses_the_login_and_a_silent_port_not()
    {
        using var db = new EsDatabase();
        Seed(db);
        using var scope = db.Scope(1);
        var service = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Services.Single(s => s.ServiceName == "MySQL");
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);

        var check = await new ServiceController(proxies, new AuthorizedUserProvider(accessor, proxies)).ServiceIsInstalled(service.ServerID, service.ProviderID!.Value);

        Assert.True(check.IsSuccess && check.IsInstalled);
        var silent = new MySqlServer();
        silent.SetSettings(["InternalAddress=127.0.0.1:1"]);
        Assert.False(silent.IsInstalled());
    }

    [Fact]
    public async Task A_database_and_a_login_with_access_made_from_the_databases_page_stand_on_MariaDB_until_deleted()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page, quotas, lists) = Portal(scope, alpha);
        string database = "shop_" + _suffix, login = "shopuser_" + _suffix;

        await page.AddSqlDatabase(new SqlDatabaseUi { PackageId = space, Name = database }, ResourceGroupsUi.MySQL);
        await page.AddSqlUser(new SqlUserUi { PackageId = space, Name = login, Password = "Pa$$w0rd!", ResourceGroup = ResourceGroupsUi.MySQL, Databases = [database] });

        Assert.Equal([database], Query("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = ?", database));
        Assert.Equal([database], Query("SELECT Db FROM mysql.db WHERE User = ?", login));
        var item = Assert.Single(await proxies.DatabaseServers.GetSqlDatabasesAsync(space, "MySQL", false));
        Assert.Equal([login], (await proxies.DatabaseServers.GetSqlDatabaseAsync(item.Id)).Users);
        // The MySQL index page's lists and their footers: the space's databases and logins in use.
        var rows = await lists.GetPackageServiceItemsPaged(new ServiceItemsTablePagedFilter { PackageId = space, GroupName = ResourceGroupsUi.MySQL, IsDatabase = true, PageSize = 10 });
        Assert.Equal(database, Assert.Single(rows.Data).ItemName);
        var databases = await quotas.GetQuota(space, QuotaUi.MySqlDatabases);
        Assert.Equal((5, 1), (databases.QuotaAllocatedValue, databases.QuotaUsedValue));
        Assert.Equal(1, (await quotas.GetQuota(space, QuotaUi.MySqlUsers)).QuotaUsedValue);
        // The edit page asks its Backup action's switch by the group's name plus "_Backup"; the space has it on.
        Assert.True(await quotas.PackageHasQuota(space, Enum.Parse<QuotaUi>(ResourceGroupsUi.MySQL + "_Backup")));

        var user = Assert.Single(await proxies.DatabaseServers.GetSqlUsersAsync(space, "MySQL", false));
        Assert.Equal(0, await proxies.DatabaseServers.DeleteSqlUserAsync(user.Id));
        Assert.Equal(0, await proxies.DatabaseServers.DeleteSqlDatabaseAsync(item.Id));
        Assert.Empty(Query("SELECT User FROM mysql.user WHERE User = ?", login));
        Assert.Empty(Query("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = ?", database));
    }

    [Fact]
    public async Task Deleting_the_space_drops_its_database_and_its_login_on_MariaDB()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db);
        string database = "blog_" + _suffix, login = "bloguser_" + _suffix;
        using var scope = db.Scope(alpha, UserRole.User);
        var (_, page, _, lists) = Portal(scope, alpha);
        await page.AddSqlDatabase(new SqlDatabaseUi { PackageId = space, Name = database }, ResourceGroupsUi.MySQL);
        await page.AddSqlUser(new SqlUserUi { PackageId = space, Name = login, Password = "Pa$$w0rd!", ResourceGroup = ResourceGroupsUi.MySQL, Databases = [database] });

        await lists.DeletePackage(space, [], false);

        Assert.Empty(Query("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = ?", database));
        Assert.Empty(Query("SELECT User FROM mysql.user WHERE User = ?", login));
    }

    [Fact]
    public async Task The_MySQL_Linux_page_lists_the_database_made_on_MariaDB_with_its_quota_and_its_add_buttons_lead_to_the_add_pages()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db, "MySQLLinux");
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page, quotas, lists) = Portal(scope, alpha);
        var database = "linuxshop_" + _suffix;

        await page.AddSqlDatabase(new SqlDatabaseUi { PackageId = space, Name = database }, ResourceGroupsUi.MySQLLinux);
        try
        {
            Assert.Equal([database], Query("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = ?", database));
            var rows = await lists.GetPackageServiceItemsPaged(new ServiceItemsTablePagedFilter { PackageId = space, GroupName = ResourceGroupsUi.MySQLLinux, IsDatabase = true, PageSize = 10 });
            Assert.Equal(database, Assert.Single(rows.Data).ItemName);
            var databases = await quotas.GetQuota(space, QuotaUi.MySqlLinuxDatabases);
            Assert.Equal((5, 1), (databases.QuotaAllocatedValue, databases.QuotaUsedValue));
            Assert.Equal(0, (await quotas.GetQuota(space, QuotaUi.MySqlLinuxUsers)).QuotaUsedValue);
            Assert.Equal(["databases/my-sql-linux/add-edit", "databases/my-sql-linux/add-edit-user"],
                new[] { Control.SpaceMySQLLinux_AddEdit, Control.SpaceMySQLLinuxUsers_AddEdit }.Select(c => UrlInfo.BuildUrl(c)));
        }
        finally
        {
            Assert.Equal(0, await proxies.DatabaseServers.DeleteSqlDatabaseAsync(Assert.Single(await proxies.DatabaseServers.GetSqlDatabasesAsync(space, "MySQLLinux", false)).Id));
        }
    }

    [Fact]
    public async Task A_name_past_64_characters_and_a_database_that_the_server_already_holds_are_refused()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, _, _, _) = Portal(scope, alpha);
        var taken = "taken_" + _suffix;
        Query("CREATE DATABASE " + taken);
        try
        {
            Assert.Equal(-1502, await proxies.DatabaseServers.AddSqlDatabaseAsync(space, new SqlDatabase { Name = new string('d', 65) }, "MySQL"));
            Assert.Equal(-1500, await proxies.DatabaseServers.AddSqlDatabaseAsync(space, new SqlDatabase { Name = taken }, "MySQL"));
            Assert.Empty(await proxies.DatabaseServers.GetSqlDatabasesAsync(space, "MySQL", false));
        }
        finally
        {
            Query("DROP DATABASE " + taken);
        }
    }
}
