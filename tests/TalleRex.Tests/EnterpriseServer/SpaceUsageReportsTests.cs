using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Reports;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The disk space and bandwidth dashboards and the overusage details, through the portal server's reports controller
/// on a new SQLite database: two customers of a reseller, each with a space on a plan of 10 MB disk space and 20 MB
/// bandwidth; the first space holds a nested space and uses more than its plan gives.
/// </summary>
public class SpaceUsageReportsTests
{
    private sealed record Data(EsDatabase Db, int Reseller, int Alpha, int AlphaSpace, int BravoSpace);

    private static async Task<Data> Seed()
    {
        var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var reseller = new UsersEntity { OwnerID = 1, Username = "north", RoleID = (int)UserRole.Reseller, StatusID = 1 };
        context.Users.Add(reseller);
        context.SaveChanges();
        var alpha = new UsersEntity { OwnerID = reseller.UserID, Username = "alpha", Email = "alpha@a.test", Comments = "pays late", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = reseller.UserID, Username = "bravo", Email = "bravo@b.test", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();

        var proxies = Proxies(scope);
        var disk = context.Quotas.Single(q => q.QuotaName == "OS.Diskspace");
        var bandwidth = context.Quotas.Single(q => q.QuotaName == "OS.Bandwidth");
        var planId = await proxies.Packages.AddHostingPlanAsync(new HostingPlanInfo
        {
            PlanName = "Web", UserId = 1, PackageId = 0, Available = true,
            Groups = [new HostingPlanGroupInfo { GroupId = disk.GroupID, Enabled = true, CalculateDiskSpace = true, CalculateBandwidth = true }],
            Quotas = [new HostingPlanQuotaInfo { QuotaId = disk.QuotaID, QuotaValue = 10 }, new HostingPlanQuotaInfo { QuotaId = bandwidth.QuotaID, QuotaValue = 20 }],
        });
        var alphaSpace = (await proxies.Packages.AddPackageWithResourcesAsync(alpha.UserID, planId, "Alpha web", 1, false, false, "", false, false, null, false, "")).Result;
        var bravoSpace = (await proxies.Packages.AddPackageWithResourcesAsync(bravo.UserID, planId, "Bravo web", 1, false, false, "", false, false, null, false, "")).Result;
        var nested = new PackagesEntity { ParentPackageID = alphaSpace, PackageName = "Alpha blog", UserID = alpha.UserID, StatusID = 1, PlanID = planId };
        context.Packages.Add(nested);
        context.SaveChanges();
        context.PackagesDiskspace.AddRange(new PackagesDiskspaceEntity { PackageID = alphaSpace, GroupID = disk.GroupID, DiskSpace = 12L << 20 },
            new PackagesDiskspaceEntity { PackageID = nested.PackageID, GroupID = disk.GroupID, DiskSpace = 3L << 20 },
            new PackagesDiskspaceEntity { PackageID = bravoSpace, GroupID = disk.GroupID, DiskSpace = 5L << 20 });
        context.PackagesBandwidth.AddRange(
            new PackagesBandwidthEntity { PackageID = alphaSpace, GroupID = disk.GroupID, LogDate = DateTime.Today, BytesSent = 20L << 20, BytesReceived = 10L << 20 },
            new PackagesBandwidthEntity { PackageID = bravoSpace, GroupID = disk.GroupID, LogDate = DateTime.Today, BytesSent = 4L << 20, BytesReceived = 1L << 20 });
        context.SaveChanges();
        return new Data(db, reseller.UserID, alpha.UserID, alphaSpace, bravoSpace);
    }

    private static IProxyProvider Proxies(IServiceScope scope) =>
        new ProxyProvider(new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin)) },
            scope.ServiceProvider);

    private static ReportsController Page(IServiceScope scope) =>
        new(Proxies(scope), null!, new Keys<OverusageDetailsReportUi>(), new Keys<OverusageDetailsReportUi>(), new Keys<OverusageRowUi>());

    [Fact]
    public async Task The_disk_space_dashboard_lists_each_customer_s_space_with_its_quota_use_and_owner()
    {
        var data = await Seed();
        using var db = data.Db;
        using var scope = db.Scope(1);

        var rows = await Page(scope).GetPackagesDiskSpacePaged(data.Reseller, 0, int.MaxValue, 0, "PackageName");

        // The alpha space's use counts its nested space's, as its quota does.
        Assert.Equal([("Alpha blog", 0, 10, 3, 30, "alpha"), ("Alpha web", 1, 10, 15, 150, "alpha"), ("Bravo web", 0, 10, 5, 50, "bravo")],
            rows.Select(r => (r.PackageName, r.PackagesNumber, r.QuotaValue, r.Diskspace, r.UsagePercentage, r.Username)));
        Assert.Equal(("alpha@a.test", "pays late", 1), (rows[1].Email, rows[1].UserComments, rows[1].StatusID));
    }

    [Fact]
    public async Task The_bandwidth_dashboard_lists_each_space_s_traffic_of_the_period_against_its_quota()
    {
        var data = await Seed();
        using var db = data.Db;
        using var scope = db.Scope(1);

        var rows = await Page(scope).GetPackagesBandwidthPaged(data.Reseller, 0, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), int.MaxValue, 0, "PackageName");

        Assert.Equal([("Alpha blog", 20, 0, 0, "alpha@a.test"), ("Alpha web", 20, 30, 150, "alpha@a.test"), ("Bravo web", 20, 5, 25, "bravo@b.test")],
            rows.Select(r => (r.PackageName, r.QuotaValue, r.Bandwidth, r.UsagePercentage, r.Email)));
    }

    [Fact]
    public async Task The_disk_space_overusage_details_give_the_space_its_owner_and_its_use_by_resource_group()
    {
        var data = await Seed();
        using var db = data.Db;
        using var scope = db.Scope(1);

        var report = await Page(scope).GetDiskspaceOverusageDetailsReport(data.Alpha, data.AlphaSpace);

        Assert.Equal((DateTime.UtcNow.ToString("yyyy-MM-dd"), "Active", "alpha", 10L, 15L, 5L),
            (report.CreationDate, report.StatusName, report.UserEmail, report.Allocated, report.Used, report.Overusage));
        var resource = Assert.Single(report.Resources);
        Assert.Equal(("OS", 15L, 10L), (resource.ResourceGroupName, resource.Used, resource.Allowed));
    }

    [Fact]
    public async Task The_bandwidth_overusage_details_give_the_space_and_its_traffic_of_the_period()
    {
        var data = await Seed();
        using var db = data.Db;
        using var scope = db.Scope(1);

        var report = await Page(scope).GetBandwidthOverusageDetailsReport(data.Alpha, data.AlphaSpace, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));

        Assert.Equal((data.AlphaSpace, DateTime.UtcNow.ToString("yyyy-MM-dd"), "alpha", 20L, 30L, 10L),
            (report.HostingSpaceId, report.CreationDate, report.UserEmail, report.Allocated, report.Used, report.Overusage));
    }

    [Fact]
    public async Task A_space_s_bandwidth_details_give_bytes_and_megabytes_by_resource_group()
    {
        var data = await Seed();
        using var db = data.Db;
        using var scope = db.Scope(1);

        var report = await Page(scope).GetBandwidthDetailsReport(data.BravoSpace, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));

        var row = Assert.Single(report.Rows);
        Assert.Equal(("OS", 4L << 20, 1L << 20, 5L << 20, 5L), (row.Resource, row.BytesSent, row.BytesReceived, row.BytesTotal, row.MegaBytesTotal));
    }
}
