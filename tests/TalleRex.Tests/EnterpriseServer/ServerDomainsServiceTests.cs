using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The domains of a customer's space and the global DNS records of a space, from the domains page through the es*
/// clients to the servers service on a new SQLite database (a plan without DNS: no provider is called).
/// </summary>
public class ServerDomainsServiceTests
{
    /// <summary>Two customers of the administrator, each with a space on a plan of one domain.</summary>
    private static async Task<(int Alpha, int Bravo, int AlphaSpace, int BravoSpace)> Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        var quota = context.Quotas.Single(q => q.QuotaName == "OS.Domains");

        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var planId = await proxies.Packages.AddHostingPlanAsync(new HostingPlanInfo
        {
            PlanName = "Domains", UserId = 1, Available = true,
            Groups = [new HostingPlanGroupInfo { GroupId = quota.GroupID, Enabled = true }],
            Quotas = [new HostingPlanQuotaInfo { QuotaId = quota.QuotaID, QuotaValue = 1 }],
        });
        async Task<int> Space(int userId, string name) =>
            (await proxies.Packages.AddPackageWithResourcesAsync(userId, planId, name, 1, false, false, "", false, false, null, false, "")).Result;
        return (alpha.UserID, bravo.UserID, await Space(alpha.UserID, "Alpha"), await Space(bravo.UserID, "Bravo"));
    }

    private static DomainController Page(IServiceScope scope, int userId, string userName)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, roles) = SignedIn(proxies, Claims(new UserInfo { UserId = userId, Username = userName, Role = UserRole.User }, PeerPermContext.Customer));
        return new DomainController(proxies, authorized, roles);
    }

    [Fact]
    public async Task A_customer_adds_a_domain_to_its_space_lists_it_paged_and_deletes_it()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, _) = await Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha, "alpha");

        var domainId = await page.AddDomain(space, new AddDomainUi { DomainName = "Example.COM", CreateDnsZone = true });

        // The list's e-mail security column is the domain's EmailSecurity.
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.Domains.Single(d => d.DomainID == domainId).EmailSecurity = true;
        context.SaveChanges();
        var list = await page.GetDomainsPagedList(space, new TableSearchPagedFilter { FilterColumn = "DomainName", FilterValue = "exam", PageSize = 10 }, false);
        var row = Assert.Single(list.Data);
        Assert.Equal((1, domainId, "example.com", "alpha", false, true), (list.Total, row.Id, row.Name, row.UserName, row.DnsEnabled, row.Security));
        Assert.Empty((await page.GetDomainsPagedList(space, new TableSearchPagedFilter { FilterValue = "other", PageSize = 10 }, false)).Data);

        await page.DeleteDomain(domainId);
        Assert.Null(await page.GetDomain(domainId));
    }

    [Fact]
    public async Task A_domain_is_refused_to_another_customer_and_beyond_the_name_and_quota_rules()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, alphaSpace, bravoSpace) = await Seed(db);
        int domainId;
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var page = Page(scope, alpha, "alpha");
            domainId = await page.AddDomain(alphaSpace, new AddDomainUi { DomainName = "alpha.net" });
            // The plan gives one domain; a subdomain needs a parent domain that allows them.
            Assert.Equal(-501, (await Assert.ThrowsAsync<ApiException>(() => page.AddDomain(alphaSpace, new AddDomainUi { DomainName = "alpha.org" }))).Errors[0].Code);
            Assert.Equal(-505, (await Assert.ThrowsAsync<ApiException>(() => page.AddDomain(alphaSpace, new AddDomainUi { DomainName = "no domain" }))).Errors[0].Code);
        }

        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var page = Page(scope, bravo, "bravo");
            await Assert.ThrowsAnyAsync<Exception>(() => page.GetDomain(domainId));
            Assert.Equal(-55, (await Assert.ThrowsAsync<ApiException>(() => page.DeleteDomain(domainId))).Errors[0].Code);
            // The name is another space's.
            Assert.Equal(-502, (await Assert.ThrowsAsync<ApiException>(() => page.AddDomain(bravoSpace, new AddDomainUi { DomainName = "alpha.net" }))).Errors[0].Code);
            Assert.Empty((await page.GetDomainsPagedList(bravoSpace, new TableSearchPagedFilter { PageSize = 10 }, false)).Data);
        }
    }

    [Fact]
    public async Task The_space_quota_counts_its_domains()
    {
        // OS.Domains read 0 with domains in the space: domains are no service items, which the quotas counted.
        using var db = new EsDatabase();
        var (alpha, _, space, _) = await Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        await Page(scope, alpha, "alpha").AddDomain(space, new AddDomainUi { DomainName = "alpha.org" });

        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var quota = await proxies.Packages.GetPackageQuotaAsync(space, "OS.Domains");
        Assert.Equal((1, 1, true), (quota.QuotaUsedValue, quota.QuotaAllocatedValue, quota.QuotaExhausted));
    }

    [Fact]
    public async Task The_global_dns_records_of_a_space_are_added_and_listed()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, bravoSpace) = await Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);

        var id = await proxies.Servers.AddDnsRecordAsync(new GlobalDnsRecord { PackageId = space, RecordType = "mx", RecordName = "", RecordData = "mail.example.com", MxPriority = 10 });
        Assert.True(id > 0);
        Assert.Equal(-513, await proxies.Servers.AddDnsRecordAsync(new GlobalDnsRecord { PackageId = space, RecordType = "BOGUS", RecordData = "x" }));
        Assert.Equal(-55, await proxies.Servers.AddDnsRecordAsync(new GlobalDnsRecord { PackageId = bravoSpace, RecordType = "CNAME", RecordData = "web.example.com" }));
        // A customer may not set the records of a server.
        Assert.Equal(-55, await proxies.Servers.AddDnsRecordAsync(new GlobalDnsRecord { ServerId = 1, RecordType = "CNAME", RecordData = "web.example.com" }));

        var record = Assert.Single(await proxies.Servers.GetDnsRecordsByPackageAsync(space));
        Assert.Equal((id, "MX", "mail.example.com", 10), (record.RecordId, record.RecordType, record.RecordData, record.MxPriority));
    }
}
