using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Hosting plans and spaces on a new SQLite database: a customer's space made on a plan from the hosting-space page,
/// its quotas, and the access and quota rules.
/// </summary>
public class PackageServiceTests
{
    /// <summary>
    /// The portal's package context service, which the hosting-space page's controller reads a space through (that
    /// controller itself is out of the build).
    /// </summary>
    private static (IProxyProvider Proxies, PackageContextService Page) Portal(IServiceScope scope, UserInfo user, PeerPermContext type)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(user, type)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new PackageContextService(proxies, accessor));
    }

    /// <summary>Users below the administrator; the customers quota of the new database's catalogue.</summary>
    private static (int Reseller, int Alpha, int Bravo, int CustomersQuota) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var reseller = new UsersEntity { OwnerID = 1, Username = "north", RoleID = (int)UserRole.Reseller, StatusID = 1 };
        context.Users.Add(reseller);
        context.SaveChanges();
        var alpha = new UsersEntity { OwnerID = reseller.UserID, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = reseller.UserID, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        return (reseller.UserID, alpha.UserID, bravo.UserID, context.Quotas.Single(q => q.QuotaName == "AccountManagement.Customers").QuotaID);
    }

    private static HostingPlanInfo Plan(string name, int userId, int packageId, int quotaId, int value) => new()
    {
        PlanName = name, UserId = userId, PackageId = packageId, Available = true,
        Groups = [new HostingPlanGroupInfo { GroupId = 0, Enabled = true }],
        Quotas = [new HostingPlanQuotaInfo { QuotaId = quotaId, QuotaValue = value }],
    };

    private static int CustomersGroup(IServiceScope scope) =>
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Quotas.Single(q => q.QuotaName == "AccountManagement.Customers").GroupID;

    [Fact]
    public async Task The_overusage_report_lists_the_space_over_its_disk_space_quota_with_its_plan_and_owner()
    {
        using var db = new EsDatabase();
        var (reseller, _, _, _) = Seed(db);
        using var scope = db.Scope(1);
        var (proxies, _) = Portal(scope, new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var disk = context.Quotas.Single(q => q.QuotaName == "OS.Diskspace");
        var plan = Plan("Small", 1, 0, disk.QuotaID, 10);
        plan.Groups[0].GroupId = disk.GroupID;
        var planId = await proxies.Packages.AddHostingPlanAsync(plan);
        var over = (await proxies.Packages.AddPackageWithResourcesAsync(reseller, planId, "Over", 1, false, false, "", false, false, null, false, "")).Result;
        var within = (await proxies.Packages.AddPackageWithResourcesAsync(reseller, planId, "Within", 1, false, false, "", false, false, null, false, "")).Result;
        context.PackagesDiskspace.AddRange(new PackagesDiskspaceEntity { PackageID = over, GroupID = disk.GroupID, DiskSpace = 15L << 20 },
            new PackagesDiskspaceEntity { PackageID = within, GroupID = disk.GroupID, DiskSpace = 5L << 20 });
        context.SaveChanges();

        var page = new TalleRex.Core.WebPortal.Server.Controllers.Reports.ReportsController(proxies, null!, new Keys<TalleRex.Core.WebPortal.Dto.Reports.OverusageDetailsReportUi>(),
            new Keys<TalleRex.Core.WebPortal.Dto.Reports.OverusageDetailsReportUi>(), new Keys<TalleRex.Core.WebPortal.Dto.Reports.OverusageRowUi>());
        var report = await page.GetOverusageSummaryReport(1, 0, DateTime.Today.AddMonths(-1), DateTime.Today);

        var row = Assert.Single(report.DiskspaceOverusageRows);
        Assert.Equal(("Over", "Small", "north", 15L, 10L, "5 (50%)"), (row.HostingSpaceName, row.HostingPlanName, row.UserName, row.Used, row.Allocated, row.Overusage));
        Assert.Empty(report.BandwidthOverusageRows);
    }

    [Fact]
    public async Task The_header_search_finds_a_customer_and_its_space_under_its_full_name()
    {
        using var db = new EsDatabase();
        var (_, alpha, _, _) = Seed(db);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var user = context.Users.Single(u => u.UserID == alpha);
        (user.FirstName, user.LastName) = ("Ann", "Alpha");
        context.Packages.Add(new PackagesEntity { PackageName = "alpha web", UserID = alpha, StatusID = 1 });
        context.SaveChanges();
        var admin = new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator };
        var (proxies, _) = Portal(scope, admin, PeerPermContext.Admin);
        var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(admin, PeerPermContext.Admin)) }, proxies);

        var groups = await new TalleRex.Core.WebPortal.Server.Controllers.GlobalSearchController(new Keys<TalleRex.Core.WebPortal.Server.Controllers.GlobalSearchController>(), proxies, authorized).Search("alpha");

        var group = Assert.Single(groups);
        Assert.Equal("alpha - Ann Alpha", group.Title);
        Assert.Contains(group.Items, i => i.Title.StartsWith("alpha web [", StringComparison.Ordinal));
    }

    [Fact]
    public async Task A_new_install_s_administrator_opens_the_customers_quotas_report_of_its_own_space()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Users.Single(u => u.UserID == 1).Email = "admin@panel.test";
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().SaveChanges();
        var (proxies, _) = Portal(scope, new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin);

        var page = new TalleRex.Core.WebPortal.Server.Controllers.Reports.ReportsController(proxies, null!, new Keys<TalleRex.Core.WebPortal.Dto.Reports.OverusageDetailsReportUi>(),
            new Keys<TalleRex.Core.WebPortal.Dto.Reports.OverusageDetailsReportUi>(), new Keys<TalleRex.Core.WebPortal.Dto.Reports.OverusageRowUi>());
        Assert.Equal("admin@panel.test", (await page.GetSendCustomersQuotasReportModel(1)).Email);
    }

    [Fact]
    public async Task A_customer_gets_a_space_on_a_plan_from_the_hosting_space_page_and_its_quotas_show()
    {
        using var db = new EsDatabase();
        var (reseller, alpha, _, quotaId) = Seed(db);
        using var scope = db.Scope(1);
        var (proxies, page) = Portal(scope, new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin);

        var plan = Plan("Gold", 1, 0, quotaId, 5);
        plan.Groups[0].GroupId = CustomersGroup(scope);
        var planId = await proxies.Packages.AddHostingPlanAsync(plan);
        Assert.True(planId > 0);
        Assert.True(await proxies.Packages.AddHostingPlanAsync(Plan(" ", 1, 0, quotaId, 1)) < 0);

        var created = (await proxies.Packages.AddPackageWithResourcesAsync(reseller, planId, "North space", 1, false, false, "", false, false, null, false, "")).Result;
        Assert.True(created > 0);

        var spaces = await proxies.Packages.GetMyPackagesAsync(reseller);
        Assert.Equal("North space", Assert.Single(spaces).PackageName);
        Assert.Equal([created], await proxies.Packages.GetPackageIdsNoRecurseAsync(reseller));
        var context = await page.GetCachedPackageContext(created);
        var customers = context.Quotas["AccountManagement.Customers"];
        // Two customers sit below the reseller.
        Assert.Equal((5, 2), (customers.QuotaAllocatedValue, customers.QuotaUsedValue));
        // A page of no space (a user without one) gets an empty context.
        Assert.Empty(TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToPackageContextUi(await page.GetCachedPackageContext(0))!.Groups);
    }

    [Fact]
    public async Task A_customer_is_refused_another_customers_space_and_a_plan_may_not_exceed_its_space()
    {
        using var db = new EsDatabase();
        var (reseller, alpha, bravo, quotaId) = Seed(db);
        int resellerSpace, bravoSpace;
        using (var scope = db.Scope(1))
        {
            var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
            var plan = Plan("Reseller", 1, 0, quotaId, 2);
            plan.Groups[0].GroupId = CustomersGroup(scope);
            var planId = await proxies.Packages.AddHostingPlanAsync(plan);
            resellerSpace = (await proxies.Packages.AddPackageWithResourcesAsync(reseller, planId, "North", 1, false, false, "", false, false, null, false, "")).Result;

            // Two customers already: the reseller's customers quota of 2 is used up.
            Assert.True((await proxies.Packages.GetPackageQuotaAsync(resellerSpace, "AccountManagement.Customers")).QuotaExhausted);
        }

        using (var scope = db.Scope(reseller, UserRole.Reseller))
        {
            var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
            var tooMuch = Plan("Big", reseller, resellerSpace, quotaId, 10);
            tooMuch.Groups[0].GroupId = CustomersGroup(scope);
            Assert.Equal(-302, await proxies.Packages.AddHostingPlanAsync(tooMuch));

            var fits = Plan("Small", reseller, resellerSpace, quotaId, 1);
            fits.Groups[0].GroupId = CustomersGroup(scope);
            var planId = await proxies.Packages.AddHostingPlanAsync(fits);
            bravoSpace = (await proxies.Packages.AddPackageWithResourcesAsync(bravo, planId, "Bravo", 1, false, false, "", false, false, null, false, "")).Result;
            Assert.True(bravoSpace > 0);
            Assert.Equal(resellerSpace, (await proxies.Packages.GetPackageAsync(bravoSpace)).ParentPackageId);
        }

        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
            await Assert.ThrowsAnyAsync<Exception>(() => proxies.Packages.GetPackageAsync(bravoSpace));
            Assert.Equal(-55, await proxies.Packages.DeletePackageAsync(bravoSpace, [], false));
            Assert.Empty(await proxies.Packages.GetMyPackagesAsync(alpha));
        }
    }
}
