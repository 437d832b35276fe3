using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.Providers.OS;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The file manager of a customer's space on the Unix OS provider, through the portal server's page controller,
/// Core.Server on loopback and this machine's file system: the space's home folder is made under the service's
/// UsersHome (a temporary folder here).
/// </summary>
public class UnixFilesTests : IAsyncLifetime
{
    private const string Password = "unix-s3cret";
    private readonly string _usersHome = Path.Combine(Path.GetTempPath(), "unix-files-" + Guid.NewGuid().ToString("N"));
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        if (Directory.Exists(_usersHome))
            Directory.Delete(_usersHome, true);
    }

    /// <summary>Customer alpha, whose space has the Unix OS service of this Core.Server; gives alpha's id and space.</summary>
    private (int Alpha, int Space) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "this", ServerUrl = _url, Password = Password };
        context.AddRange(alpha, server);
        context.SaveChanges();
        var provider = context.Providers.Single(p => p.ProviderName == "Unix");
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "OS" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = _usersHome });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = provider.GroupID });
        context.SaveChanges();
        return (alpha.UserID, space.PackageID);
    }

    [Fact]
    public async Task A_folder_made_in_the_space_is_on_disk_and_listed_and_the_same_name_or_a_path_out_of_the_space_is_refused()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var page = new FileManagerController(proxies, new AuthorizedUserProvider(accessor, proxies), proxies, null!, null!);

        Assert.Equal(0, await proxies.Files.CreateFolderAsync(space, "\\photos"));

        Assert.True(Directory.Exists(Path.Combine(_usersHome, "alpha", "photos")));
        var listed = Assert.Single(await page.GetFiles(space, "\\"));
        Assert.Equal(("photos", true), (listed.Name, listed.IsDirectory));
        Assert.Equal(-3111, await proxies.Files.CreateFolderAsync(space, "\\photos"));
        Assert.Equal(-3110, await proxies.Files.CreateFolderAsync(space, "\\..\\bravo"));
        Assert.False(Directory.Exists(Path.Combine(_usersHome, "bravo")));
    }
}
