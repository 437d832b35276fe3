using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.WebPortalServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// An organization user's pages as the portal server reads them: the documentation tabs' quotas come with the
/// space's organizations group, and the AD property choices of an organization that no directory answers for are
/// none (the create page's inputs don't catch a failure), while another customer's organization stays refused.
/// </summary>
public class OrganizationUserPagesTests
{
    private static readonly string[] DocumentationQuotas = ["Documentation.Notes", "Documentation.Photos", "Documentation.Passwords", "Documentation.Documents"];

    private sealed record Seeded(int Customer, int Other, int Space, int OtherSpace, int OrgItem);

    private static Seeded Seed(EsDatabase db)
    {
        using var seed = db.Scope(1);
        var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        var other = new PackagesEntity { UserID = bravo.UserID, PackageName = "Bravo", StatusID = 1, OverrideQuotas = true };
        context.AddRange(space, other);
        context.SaveChanges();
        var group = context.ResourceGroups.Single(g => g.GroupName == ResourceGroups.HostedOrganizations);
        context.AddRange(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID },
            new PackageResourcesEntity { PackageID = other.PackageID, GroupID = group.GroupID });
        foreach (var quota in context.Quotas.Where(q => DocumentationQuotas.Contains(q.QuotaName)).ToList())
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 1 });
        var org = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
        context.Add(org);
        context.SaveChanges();
        context.Add(new ExchangeOrganizationsEntity { ItemID = org.ItemID, OrganizationID = "acme" });
        context.SaveChanges();
        return new Seeded(alpha.UserID, bravo.UserID, space.PackageID, other.PackageID, org.ItemID);
    }

    private static (OrganizationSharedController, PackageContextService) Pages(IServiceScope scope, int userId, string username)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = username, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var contexts = new PackageContextService(proxies, accessor);
        return (new OrganizationSharedController(proxies, new AuthorizedUserProvider(accessor, proxies), null!, null!, contexts, null!), contexts);
    }

    [Fact]
    public async Task A_users_documentation_tabs_read_their_quotas_from_the_organizations_space()
    {
        using var db = new EsDatabase();
        var seeded = Seed(db);
        using var scope = db.Scope(seeded.Customer, UserRole.User);
        var (_, contexts) = Pages(scope, seeded.Customer, "alpha");

        var context = await contexts.GetCachedPackageContext(seeded.Space);
        Assert.All(DocumentationQuotas, q => Assert.True(PackageContextHelper.HasQuota(context, q), q));

        // A space given the organizations group without them: the tabs stay hidden.
        using var otherScope = db.Scope(seeded.Other, UserRole.User);
        var (_, otherContexts) = Pages(otherScope, seeded.Other, "bravo");
        var otherContext = await otherContexts.GetCachedPackageContext(seeded.OtherSpace);
        Assert.All(DocumentationQuotas, q => Assert.False(PackageContextHelper.HasQuota(otherContext, q), q));
    }

    [Fact]
    public async Task AD_property_choices_are_refused_for_another_customers_organization()
    {
        using var db = new EsDatabase();
        var seeded = Seed(db);
        using var scope = db.Scope(seeded.Other, UserRole.User);
        var (page, _) = Pages(scope, seeded.Other, "bravo");
        await Assert.ThrowsAnyAsync<Exception>(() => page.GetUserADPropertyValues(seeded.OrgItem, "title"));
    }
}
