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
/// The create-VM page asks the space's DVD, boot-from-CD and secure boot quotas, a machine's tabs its DVD and
/// snapshots quotas, the machines list its VPS footers: each is read from the space's plan (each answered 500).
/// </summary>
public class VmPageQuotaTests
{
    [Fact]
    public async Task The_virtual_machine_pages_quotas_are_read_from_the_spaces_plan()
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
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = context.Quotas.Single(q => q.QuotaName == "VPS2016.DvdEnabled").GroupID });
            foreach (var (name, value) in new[] { ("VPS2016.DvdEnabled", 1), ("VPS2016.SnapshotsNumber", 3), ("VPS2016.ServersNumber", 2) })
                context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = package.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == name).QuotaID, QuotaValue = value });
            context.SaveChanges();
            (customer, space) = (user.UserID, package.PackageID);
        }
        using var scope = db.Scope(customer, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = customer, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var quotas = new PackageQuotasService(new PackageContextService(proxies, accessor), proxies, new Keys<PackageQuotasService>());
        var page = new PackageQuotasController(quotas, proxies, new AuthorizedUserProvider(accessor, proxies));

        Assert.False((await page.GetQuota(space, QuotaUi.VirtualizationDvd)).QuotaExhausted);
        Assert.False((await page.GetQuota(space, QuotaUi.HyperV_DvdImagesCount)).QuotaExhausted);
        // Not in the plan: the boot-from-CD and secure boot options are off.
        Assert.True((await page.GetQuota(space, QuotaUi.VirtualizationCd)).QuotaExhausted);
        Assert.True((await page.GetQuota(space, QuotaUi.VirtualizationSecureBoot)).QuotaExhausted);
        Assert.Equal(3, (await page.GetQuota(space, QuotaUi.HyperV_SnapshotsCount)).QuotaAllocatedValue);
        Assert.Equal(2, (await page.GetQuota(space, QuotaUi.VpsServersNumber)).QuotaAllocatedValue);
    }
}
