using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.WebPortalServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The add-web-site page's validator asks the space's host name support (WebAliases) and the secured application
/// quota: the first reads the catalogue's Web.EnableHostNameSupport, the second, which no plan holds, reads as off.
/// </summary>
public class AddWebSiteQuotaTests
{
    [Fact]
    public async Task The_add_site_validators_quotas_are_read_from_the_space()
    {
        using var db = new EsDatabase();
        int customer, space;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Add(user);
            context.SaveChanges();
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.Add(package);
            context.SaveChanges();
            var quota = context.Quotas.Single(q => q.QuotaName == "Web.EnableHostNameSupport");
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = quota.GroupID });
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = package.PackageID, QuotaID = quota.QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            (customer, space) = (user.UserID, package.PackageID);
        }
        using var scope = db.Scope(customer, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = customer, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var quotas = new PackageQuotasService(new PackageContextService(proxies, accessor), proxies, new Keys<PackageQuotasService>());
        var page = new PackageQuotasController(quotas, proxies, new AuthorizedUserProvider(accessor, proxies));

        Assert.True(await page.PackageHasQuota(space, QuotaUi.WebAliases));
        Assert.True(await page.PackageHasQuota(space, QuotaUi.WebSites_WebsiteHostName));
        Assert.False(await page.PackageHasQuota(space, QuotaUi.WebSecuredApplication));
        // The web sites list's footer: the space's Web.Sites quota (none allocated here).
        Assert.Equal("Web.Sites", (await page.GetQuota(space, QuotaUi.WebWebsites)).QuotaName);
    }

    [Fact]
    public async Task The_domain_pages_read_the_automatic_renewal_quota_from_the_space()
    {
        // The domain edit page asked it on load and broke on the missing quota name.
        using var db = new EsDatabase();
        int customer, space;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Add(user);
            context.SaveChanges();
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.Add(package);
            context.SaveChanges();
            var quota = context.Quotas.Single(q => q.QuotaName == "OS.DomainAutomaticRenewal");
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = quota.GroupID });
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = package.PackageID, QuotaID = quota.QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            (customer, space) = (user.UserID, package.PackageID);
        }
        using var scope = db.Scope(customer, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = customer, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var quotas = new PackageQuotasService(new PackageContextService(proxies, accessor), proxies, new Keys<PackageQuotasService>());
        var page = new PackageQuotasController(quotas, proxies, new AuthorizedUserProvider(accessor, proxies));

        Assert.True(await page.PackageHasQuota(space, QuotaUi.Domain_AutomaticDomainRenewal));
        Assert.False(await page.PackageHasQuota(space, QuotaUi.SslOnSiteCreation));
    }

    [Fact]
    public async Task The_domains_list_and_add_page_read_their_dns_quotas_from_the_space()
    {
        // Each check answered 500: no quota of the catalogue had their names. Only the registrar one is on here.
        using var db = new EsDatabase();
        int customer, space;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Add(user);
            context.SaveChanges();
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.Add(package);
            context.SaveChanges();
            var quota = context.Quotas.Single(q => q.QuotaName == "OS.DomainRegistrarInfoServicesDisabled");
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = quota.GroupID });
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = package.PackageID, QuotaID = quota.QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            (customer, space) = (user.UserID, package.PackageID);
        }
        using var scope = db.Scope(customer, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = customer, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var quotas = new PackageQuotasService(new PackageContextService(proxies, accessor), proxies, new Keys<PackageQuotasService>());
        var page = new PackageQuotasController(quotas, proxies, new AuthorizedUserProvider(accessor, proxies));

        Assert.True(await page.PackageHasQuota(space, QuotaUi.DomainRegistrarInfoServicesDisabled));
        Assert.False(await page.PackageHasQuota(space, QuotaUi.DomainDnsServicesDisabled));
        Assert.False(await page.PackageHasQuota(space, QuotaUi.DomainZoneTransferAllowed));
    }
}
