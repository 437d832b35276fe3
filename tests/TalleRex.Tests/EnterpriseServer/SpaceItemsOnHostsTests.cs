using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.Administration;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's status and deletion reaching its items on their host: the portal's space pages through the Enterprise
/// Server to Core.Server's ServiceProvider calls on loopback, to the IIS provider's FTP service over the stand-in's
/// configuration files.
/// </summary>
[Collection("IIs applicationHost")]
public class SpaceItemsOnHostsTests : IAsyncLifetime
{
    private readonly string _dir = Directory.CreateTempSubdirectory("space-items-").FullName;
    private const string Password = "core-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;

    private string Users => File.ReadAllText(Path.Combine(_dir, "administration.config"));

    public async Task InitializeAsync()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Path.Combine(_dir, "applicationHost.config"));
        File.WriteAllText(Path.Combine(_dir, "applicationHost.config"), "<configuration><system.applicationHost><sites>" +
            $"<site name=\"ftp\" id=\"2\"><bindings><binding protocol=\"ftp\" bindingInformation=\"*:21:\" /></bindings><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"{_dir}\" /></application></site>" +
            "</sites></system.applicationHost></configuration>");
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", _url, "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        Directory.Delete(_dir, true);
    }

    /// <summary>Customer alpha's space on this Core.Server's FTP service, with the account "alpha_ftp" made on its page.</summary>
    private async Task<(int Alpha, int Space)> Seed(EsDatabase db)
    {
        int alphaId, spaceId;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "ftp01", ServerUrl = _url, Password = Password };
            context.AddRange(alpha, server);
            context.SaveChanges();
            var provider = context.Providers.Single(p => p.ProviderName == "MSFTP10");
            var quota = context.Quotas.Single(q => q.QuotaName == "FTP.Accounts");
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "FTP" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(service, space);
            context.SaveChanges();
            context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = _dir });
            context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "siteid", PropertyValue = "ftp" });
            context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = provider.GroupID });
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            (alphaId, spaceId) = (alpha.UserID, space.PackageID);
        }
        using var scope = db.Scope(alphaId, UserRole.User);
        var proxies = Proxies(scope, alphaId);
        await new FtpController(proxies, new AuthorizedUserProvider(Accessor(alphaId), proxies)).AddFtpAccount(new FtpAccountUi { PackageId = spaceId, Name = "alpha_ftp", Password = "Pa55-word", Folder = @"\", CanRead = true });
        Assert.True(Enabled("alpha_ftp"));
        return (alphaId, spaceId);
    }

    private static HttpContextAccessor Accessor(int userId) =>
        new() { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = userId == 1 ? "serveradmin" : "alpha", Role = userId == 1 ? UserRole.Administrator : UserRole.User }, userId == 1 ? PeerPermContext.Admin : PeerPermContext.Customer)) };

    private static ProxyProvider Proxies(IServiceScope scope, int userId) => new(Accessor(userId), scope.ServiceProvider);

    private static PackageController Page(IServiceScope scope, int userId)
    {
        var proxies = Proxies(scope, userId);
        return new PackageController(proxies, new AuthorizedUserProvider(Accessor(userId), proxies), null!, null!, null!);
    }

    private static bool Enabled(string account) =>
        new ServerManager().GetAdministrationConfiguration().GetSection("system.webServer/management/authentication/credentials")
            .GetCollection().Single(u => (string)u["name"] == account)["enabled"] is true;

    [Fact]
    public async Task Suspending_the_space_disables_its_ftp_account_and_activating_it_enables_the_account_again()
    {
        using var db = new EsDatabase();
        var (_, space) = await Seed(db);
        using var scope = db.Scope(1);

        await Page(scope, 1).ChangePackageStatus(space, PackageStatusUi.Suspended);
        Assert.False(Enabled("alpha_ftp"));

        await Page(scope, 1).ChangePackageStatus(space, PackageStatusUi.Active);
        Assert.True(Enabled("alpha_ftp"));
    }

    [Fact]
    public async Task Deleting_the_space_deletes_its_ftp_account_on_the_host_and_its_records()
    {
        using var db = new EsDatabase();
        var (_, space) = await Seed(db);
        using var scope = db.Scope(1);

        await Page(scope, 1).DeletePackage(space, [], false);

        Assert.DoesNotContain("alpha_ftp", Users);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.False(context.Packages.Any(p => p.PackageID == space) || context.ServiceItems.Any(i => i.PackageID == space));
    }

    [Fact]
    public async Task Deleting_the_customer_from_its_page_deletes_its_space_with_the_ftp_account_on_the_host()
    {
        using var db = new EsDatabase();
        var (alpha, space) = await Seed(db);
        using var scope = db.Scope(1);
        var proxies = Proxies(scope, 1);

        await new UsersController(proxies, new AuthorizedUserProvider(Accessor(1), proxies), null!, null!, null!, Accessor(1), null!)
            .DeleteUser(new UserDeletionOptions { UserId = alpha, OrgIdsForLeaveO365Users = [], OrgIdsForRemovePartnerRelationship = [] });

        Assert.DoesNotContain("alpha_ftp", Users);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.False(context.Users.Any(u => u.UserID == alpha) || context.Packages.Any(p => p.PackageID == space));
    }

    [Fact]
    public async Task The_add_domain_page_makes_the_domains_web_site_where_it_is_ticked()
    {
        using var db = new EsDatabase();
        var (_, space) = await Seed(db);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var iis = context.Providers.Single(p => p.ProviderName == "IIS10");
        var web = new ServicesEntity { ServerID = context.Services.First().ServerID, ProviderID = iis.ProviderID, ServiceName = "Web" };
        context.Services.Add(web);
        context.SaveChanges();
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space, ServiceID = web.ServiceID });
        foreach (var quota in context.Quotas.Where(q => q.QuotaName == "Web.Sites" || q.QuotaName == "OS.Domains").ToList())
        {
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = space, GroupID = quota.GroupID });
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space, QuotaID = quota.QuotaID, QuotaValue = 1 });
        }
        context.SaveChanges();
        var proxies = Proxies(scope, 1);

        await new DomainController(proxies, new AuthorizedUserProvider(Accessor(1), proxies), null!).AddDomainWithBackgroundProvisioning(space,
            new AddDomainWithProvisioningModelUi { DomainName = "beta.test", DomainType = DomainType.Domain, CreateWebSite = true, WebSiteHostName = "www" });

        Assert.Contains("name=\"www.beta.test\"", File.ReadAllText(Path.Combine(_dir, "applicationHost.config")));
    }
}
