using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WebServers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's web sites through the portal's web pages, the Enterprise Server and Core.Server on loopback, to a web
/// server provider of IIS over the stand-in's applicationHost.config: two sites made and counted against the space's quota,
/// a third refused; a virtual directory and a host name pointer; another customer refused.
/// </summary>
[Collection("IIs applicationHost")]
public class WebServerServiceTests : IAsyncLifetime
{
    private readonly string _dir = Directory.CreateTempSubdirectory("web-spaces-").FullName;
    private readonly IIs10 _iis = new();
    private const string Password = "web-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Path.Combine(_dir, "applicationHost.config"));
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", _url, "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        Directory.Delete(_dir, true);
    }

    /// <summary>Customers alpha (whose space has this Core.Server's Web service, 2 sites allowed, and domain alpha.test) and bravo.</summary>
    private (int Alpha, int Bravo, int Space, int Domain) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var quota = context.Quotas.Single(q => q.QuotaName == "Web.Sites");
        var server = new ServersEntity { ServerName = "web01", ServerUrl = _url, Password = Password };
        var provider = new ProvidersEntity { GroupID = quota.GroupID, ProviderName = "IIS", DisplayName = "IIS", ProviderType = typeof(IIs10).AssemblyQualifiedName };
        context.AddRange(alpha, bravo, server, provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Web" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = _dir });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = quota.GroupID });
        context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 2 });
        var domain = new DomainsEntity { PackageID = space.PackageID, DomainName = "alpha.test", RegistrarName = "" };
        context.Domains.Add(domain);
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID, space.PackageID, domain.DomainID);
    }

    private static (ProxyProvider Proxies, WebsiteController Page) Portal(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new WebsiteController(proxies, new AuthorizedUserProvider(accessor, proxies), null!, null!, null!, null!));
    }

    [Fact]
    public async Task Two_sites_are_made_on_the_provider_and_counted_and_a_third_is_refused_by_the_quota()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, domain) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(scope, alpha, "alpha");

        await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "" });
        await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "www" });

        Assert.Equal(new[] { "alpha.test", "www.alpha.test" }, _iis.GetSites().Order());
        Assert.Equal(Path.Combine(_dir, "alpha", "www.alpha.test", "wwwroot"), _iis.GetSite("www.alpha.test").ContentPath);
        Assert.Equal(new[] { "alpha.test", "www.alpha.test" }, (await page.GetWebsites(space, false)).Select(s => s.Name));
        Assert.Equal(2, (await proxies.Packages.GetPackageQuotaAsync(space, "Web.Sites")).QuotaUsedValue);
        var refused = await Assert.ThrowsAnyAsync<Exception>(() => page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "shop" }));
        Assert.Contains("quota for this item is used up", refused.ToString());
        Assert.Equal(2, _iis.GetSites().Length);
    }

    [Fact]
    public async Task A_site_gets_a_virtual_directory_in_the_space_and_a_pointer_bound_on_the_provider()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, domain) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(scope, alpha, "alpha");
        await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "" });
        var site = (await page.GetWebsites(space, false)).Single();

        await page.AddVirtualDirectory(new WebVirtualDirectoryAddSettingsUi { WebsiteId = site.Id, VirtualDirectoryName = "blog", Path = @"\blog" });
        await page.AddWebsitePointer(new WebsitePointerAddSettingsUi { WebsiteId = site.Id, DomainId = domain, HostName = "shop" });

        var vdir = Assert.Single(await page.GetVirtualDirectories(site.Id));
        Assert.Equal(("blog", Path.Combine(_dir, "alpha", "blog")), (vdir.Name, _iis.GetVirtualDirectories("alpha.test").Single().ContentPath));
        Assert.Equal(new[] { "alpha.test", "shop.alpha.test" }, _iis.GetSiteBindings("alpha.test").Select(b => b.Host).Order());
        Assert.Equal(new[] { "alpha.test", "shop.alpha.test" }, (await proxies.WebServers.GetWebSitePointersAsync(site.Id)).Select(d => d.DomainName));
        // A folder out of the space is refused.
        Assert.Equal(-604, await proxies.WebServers.AddVirtualDirectoryAsync(site.Id, "etc", @"\..\bravo", ""));
    }

    [Fact]
    public async Task Another_customer_may_neither_read_nor_change_the_site()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, space, domain) = Seed(db);
        int siteId;
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var (_, page) = Portal(scope, alpha, "alpha");
            await page.AddWebsite(new WebsiteAddSettingsUi { PackageId = space, DomainId = domain, HostName = "" });
            siteId = (await page.GetWebsites(space, false)).Single().Id;
        }
        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var (proxies, page) = Portal(scope, bravo, "bravo");
            await Assert.ThrowsAnyAsync<Exception>(() => page.GetWebsite(siteId));
            Assert.Equal(-55, await proxies.WebServers.DeleteWebSiteAsync(siteId));
            Assert.False((await proxies.WebServers.AddWebSiteAsync(new WebSiteAddSettings { PackageId = space, DomainId = domain, HostName = "x" })).IsSuccess);
        }
        Assert.Single(_iis.GetSites());
    }
}
