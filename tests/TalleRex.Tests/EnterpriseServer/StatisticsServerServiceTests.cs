using Matomo.HttpApi;
using SmarterStats.Soap;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's statistics site through the portal's statistics page, the Enterprise Server and Core.Server's
/// StatisticsServer controller on loopback, to the Matomo provider and the Matomo stand-in (stubs/Matomo.HttpApi)
/// at the service's MatomoUrl, or to the SmarterStats provider and its stand-in (stubs/SmarterStats.Soap) at its SmarterUrl.
/// </summary>
public class StatisticsServerServiceTests : IAsyncLifetime
{
    private const string Password = "stats-s3cret";
    private WebApplication _core = null!;
    private WebApplication _matomo = null!;
    private WebApplication _smarterStats = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        _matomo = Matomo.HttpApi.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        _smarterStats = SmarterStats.Soap.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await _core.StartAsync();
        await _matomo.StartAsync();
        await _smarterStats.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        await _matomo.DisposeAsync();
        await _smarterStats.DisposeAsync();
    }

    /// <summary>A customer's space on a Matomo service (with the token given), holding the domain alpha.test.</summary>
    private (EsDatabase db, int customer, int space) Space(string tokenAuth) =>
        Space("MatomoStatistics", ("MatomoUrl", _matomo.Urls.First()), ("TokenAuth", tokenAuth));

    /// <summary>A customer's space on a Statistics service of the provider with the settings given, holding the domain alpha.test.</summary>
    private (EsDatabase db, int customer, int space) Space(string providerName, params (string Name, string Value)[] settings)
    {
        var db = new EsDatabase();
        using var seed = db.Scope(1);
        var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "stats01", ServerUrl = _core.Urls.First() + "/", Password = Password };
        context.AddRange(user, server);
        context.SaveChanges();
        var provider = context.Providers.Single(p => p.ProviderName == providerName);
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Statistics" };
        var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1 };
        context.AddRange(service, package);
        context.SaveChanges();
        context.ServiceProperties.AddRange(settings.Select(p => new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = p.Name, PropertyValue = p.Value }));
        context.PackageServices.Add(new PackageServicesEntity { PackageID = package.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = provider.GroupID });
        context.Domains.Add(new DomainsEntity { PackageID = package.PackageID, DomainName = "alpha.test" });
        context.SaveChanges();
        return (db, user.UserID, package.PackageID);
    }

    private static (StatisticsController stats, PackageController packages) Pages(IServiceProvider services, int customer)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = customer, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, services);
        var authorized = new AuthorizedUserProvider(accessor, proxies);
        return (new StatisticsController(proxies, authorized), new PackageController(proxies, authorized, null!, null!, null!));
    }

    private static ServiceItemsTablePagedFilter Listed(int space) => new() { PackageId = space, GroupName = ResourceGroupsUi.Statistics, PageSize = 10 };

    [Fact]
    public async Task A_domain_gets_its_statistics_site_on_the_matomo_host_and_the_page_lists_it()
    {
        var (db, customer, space) = Space("t0ken");
        using var _ = db;
        using var scope = db.Scope(customer, UserRole.User);
        var (stats, packages) = Pages(scope.ServiceProvider, customer);

        await stats.AddSite(new StatsSiteUi { PackageId = space, Name = "alpha.test" });

        var held = Assert.Single(_matomo.Services.GetRequiredService<MatomoSites>().Sites.Values);
        Assert.Equal(("alpha.test", "http://alpha.test"), (held.Name, held.MainUrl));
        var row = Assert.Single((await packages.GetPackageServiceItemsPaged(Listed(space))).Data);
        Assert.Equal("alpha.test", row.ItemName);
        var site = await stats.GetSite(row.ItemId);
        Assert.Equal((held.IdSite.ToString(), "alpha.test"), (site!.SiteId, site.Name));
    }

    [Fact]
    public async Task A_service_without_its_token_is_refused_by_the_matomo_host_and_keeps_no_site()
    {
        var (db, customer, space) = Space("");
        using var _ = db;
        using var scope = db.Scope(customer, UserRole.User);
        var (stats, packages) = Pages(scope.ServiceProvider, customer);

        var ex = await Assert.ThrowsAnyAsync<Exception>(() => stats.AddSite(new StatsSiteUi { PackageId = space, Name = "alpha.test" }));

        Assert.Contains("requires 'view' access", ex.Message);
        Assert.Empty(_matomo.Services.GetRequiredService<MatomoSites>().Sites);
        Assert.Empty((await packages.GetPackageServiceItemsPaged(Listed(space))).Data);
    }

    [Fact]
    public async Task A_domain_gets_its_statistics_site_on_the_smarterstats_host_and_deleting_it_removes_it_there()
    {
        var (db, customer, space) = Space("SmarterStats", ("SmarterUrl", _smarterStats.Urls.First()), ("Username", "admin"), ("Password", "pw"),
            ("ServerId", "1"), ("StatisticsUrl", "http://stats.test/?site=[site_id]"));
        using var _ = db;
        using var scope = db.Scope(customer, UserRole.User);
        var (stats, packages) = Pages(scope.ServiceProvider, customer);

        await stats.AddSite(new StatsSiteUi { PackageId = space, Name = "alpha.test" });

        var held = Assert.Single(_smarterStats.Services.GetRequiredService<StatsSites>().Sites.Values);
        Assert.Equal((1, 1, "alpha.test"), (held.SiteId, held.ServerId, held.DomainName));
        var row = Assert.Single((await packages.GetPackageServiceItemsPaged(Listed(space))).Data);
        var site = await stats.GetSite(row.ItemId);
        Assert.Equal(("1", "alpha.test", "http://stats.test/?site=1"), (site!.SiteId, site.Name, site.StatisticsUrl));

        await stats.DeleteSite(row.ItemId);

        Assert.Empty(_smarterStats.Services.GetRequiredService<StatsSites>().Sites);
        Assert.Empty((await packages.GetPackageServiceItemsPaged(Listed(space))).Data);
    }
}
