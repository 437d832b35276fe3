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
/// The web site edit page's tabs and PHP versions ask quotas under the portal's names (MaxMimeTypes, WebPhp8Version, …),
/// which answered 500 ("No database quota name resolved"): each reads what the space's plan gives.
/// </summary>
public class PagePlanQuotaTests
{
    [Fact]
    public async Task The_web_site_pages_quotas_read_as_the_spaces_plan_gives_them()
    {
        using var db = new EsDatabase();
        int customer, space;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var plan = new HostingPlansEntity { UserID = 1, PlanName = "Web", Available = true };
            context.Add(plan);
            context.SaveChanges();
            foreach (var (name, value) in new[] { ("Web.MimeTypes", 1), ("Web.Php8", 1), ("Web.SiteAliases", 0) })
                context.Add(new HostingPlanQuotasEntity { PlanID = plan.PlanID, QuotaID = context.Quotas.Single(q => q.QuotaName == name).QuotaID, QuotaValue = value });
            context.Add(new HostingPlanResourcesEntity { PlanID = plan.PlanID, GroupID = context.ResourceGroups.Single(g => g.GroupName == "Web").GroupID });
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Add(user);
            context.SaveChanges();
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1, PlanID = plan.PlanID };
            context.Add(package);
            context.SaveChanges();
            (customer, space) = (user.UserID, package.PackageID);
        }
        using var scope = db.Scope(customer, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = customer, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var quotas = new PackageQuotasService(new PackageContextService(proxies, accessor), proxies, new Keys<PackageQuotasService>());
        var page = new PackageQuotasController(quotas, proxies, new AuthorizedUserProvider(accessor, proxies));

        // The MIME types tab and the shared SSL folder's ask the catalogue's Web.MimeTypes; PHP 8 is new to it.
        Assert.True(await page.PackageHasQuota(space, QuotaUi.MaxMimeTypes));
        Assert.True(await page.PackageHasQuota(space, QuotaUi.Quota_Web_MimeType));
        Assert.True(await page.PackageHasQuota(space, QuotaUi.WebPhp8Version));
        // Given none by the plan: the aliases tab and PHP 7 stay off.
        Assert.False(await page.PackageHasQuota(space, QuotaUi.MaxAliases));
        Assert.False(await page.PackageHasQuota(space, QuotaUi.WebPhp7Version));
    }
}
