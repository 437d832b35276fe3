using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.OS;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's files and ODBC data sources on the provider of its OS service, through Core.Server on loopback with a
/// recording OS provider: the file manager page's listing and zip job, a DSN kept as the space's item, and the
/// access rules.
/// </summary>
public class OsFilesServiceTests : IAsyncLifetime
{
    private const string Password = "os-s3cret";
    private const string Home = @"C:\HostingSpaces\alpha";
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await _core.DisposeAsync();

    /// <summary>Customers alpha (whose space has the OS service of this Core.Server) and bravo; gives their ids and alpha's space.</summary>
    private (int Alpha, int Bravo, int Space) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var os = context.ResourceGroups.Single(g => g.GroupName == "OS");
        var server = new ServersEntity { ServerName = "web01", ServerUrl = _url, Password = Password };
        context.AddRange(alpha, bravo, server);
        context.SaveChanges();
        var provider = new ProvidersEntity { GroupID = os.GroupID, ProviderName = "Windows", DisplayName = "Windows", ProviderType = typeof(RecordingOperatingSystem).AssemblyQualifiedName };
        context.Providers.Add(provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "OS" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = @"C:\HostingSpaces" });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = os.GroupID });
        context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "OS.ODBC").QuotaID, QuotaValue = 2 });
        context.SaveChanges();
        RecordingProvider.SetAnswer<RecordingOperatingSystem>(nameof(IOperatingSystem.CreatePackageFolder), Home);
        return (alpha.UserID, bravo.UserID, space.PackageID);
    }

    private static (ProxyProvider Proxies, FileManagerController Page) Portal(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new FileManagerController(proxies, new AuthorizedUserProvider(accessor, proxies), proxies, null!, null!));
    }

    [Fact]
    public async Task The_file_manager_lists_a_folder_of_the_space_and_zips_files_as_a_task()
    {
        using var db = new EsDatabase();
        var (alpha, _, space) = Seed(db);
        RecordingProvider.SetAnswer<RecordingOperatingSystem>(nameof(IOperatingSystem.GetFiles),
            new[] { new SystemFile { Name = "index.html", FullName = Home + @"\wwwroot\index.html", Size = 42 } });
        using var scope = db.Scope(alpha, UserRole.User);
        var (_, page) = Portal(scope, alpha, "alpha");

        var files = await page.GetFiles(space, "\\wwwroot");

        Assert.Equal(("index.html", "\\wwwroot\\index.html"), (Assert.Single(files).Name, files[0].UncPath));
        Assert.Equal([Home + @"\wwwroot"], RecordingProvider.CallOf<RecordingOperatingSystem>(nameof(IOperatingSystem.GetFiles))!);

        await page.Zip(space, ["\\wwwroot\\index.html", "\\wwwroot\\site.css"], "\\wwwroot\\site.zip");

        var tasks = scope.ServiceProvider.GetRequiredService<ITaskManager>();
        for (var i = 0; i < 100 && !tasks.GetUserCompletedTasks(alpha).Any(t => t.TaskName == "ZIP_FILES"); i++)
            await Task.Delay(100);
        Assert.Contains(tasks.GetUserCompletedTasks(alpha), t => t.Source == "FILES" && t.TaskName == "ZIP_FILES");
        var zip = RecordingProvider.CallOf<RecordingOperatingSystem>(nameof(IOperatingSystem.ZipFiles))!;
        Assert.Equal(Home + @"\wwwroot\site.zip", zip[0]);
        Assert.Equal(Home + @"\wwwroot", zip[1]);
        Assert.Equal(new[] { "index.html", "site.css" }, (string[])zip[2]!);
    }

    [Fact]
    public async Task An_odbc_source_is_made_on_the_provider_and_kept_as_the_spaces_item_without_its_password_shown()
    {
        using var db = new EsDatabase();
        var (alpha, _, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, _) = Portal(scope, alpha, "alpha");
        var dsn = new SystemDSN { PackageId = space, Name = "shop", Properties = { ["Driver"] = "SQL Server", ["DatabasePassword"] = "p@ss" } };

        var itemId = await proxies.OperatingSystems.AddOdbcSourceAsync(dsn);

        Assert.True(itemId > 0);
        var created = Assert.IsType<SystemDSN>(RecordingProvider.CallOf<RecordingOperatingSystem>(nameof(IOperatingSystem.CreateDSN))![0]);
        Assert.Equal(("shop", "p@ss"), (created.Name, created.Properties["DatabasePassword"]));
        var listed = Assert.Single(await proxies.OperatingSystems.GetOdbcSourcesAsync(space, false));
        Assert.Equal(("shop", "SQL Server", ""), (listed.Name, listed.Properties["Driver"], listed.Properties["DatabasePassword"]));
        var stored = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ServiceItemProperties
            .Single(p => p.ItemID == itemId && p.PropertyName == "DatabasePassword");
        Assert.NotEqual("p@ss", stored.PropertyValue);
        // The same name again is refused: DSN names are the server's.
        Assert.Equal(-3103, await proxies.OperatingSystems.AddOdbcSourceAsync(new SystemDSN { PackageId = space, Name = "shop" }));
    }

    [Fact]
    public async Task Another_customer_a_path_out_of_the_home_folder_and_a_customers_reboot_are_refused()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, space) = Seed(db);
        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var (proxies, page) = Portal(scope, bravo, "bravo");
            await Assert.ThrowsAnyAsync<Exception>(() => page.GetFiles(space, "\\"));
            Assert.Equal(-55, await proxies.Files.CreateFolderAsync(space, "\\logs"));
            Assert.Equal(-55, scope.ServiceProvider.GetRequiredService<IOperatingSystemController>().RebootSystem(1));
        }
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var (proxies, _) = Portal(scope, alpha, "alpha");
            Assert.Equal(-3110, await proxies.Files.CreateFolderAsync(space, "\\..\\bravo"));
        }
    }
}
