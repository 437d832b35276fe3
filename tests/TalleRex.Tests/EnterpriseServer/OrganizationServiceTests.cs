using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Organizations, their domains and users, run on the service class (it is joined to its interface, and so to the es*
/// clients, once all its parts are written). The organization provider's host (Active Directory) is stood in for at
/// Core.Server's HTTP routes, which record what they are asked.
/// </summary>
public class OrganizationServiceTests
{
    /// <summary>A customer with no space has none of its own (default space 0): the delete page's summary lists no organizations.</summary>
    [Fact]
    public void A_user_without_a_space_has_no_organizations()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        Assert.Empty(scope.ServiceProvider.GetRequiredService<IOrganizationController>().GetOrganizations(0, true));
    }

    /// <summary>Answers Core.Server's "Organizations/*" routes as a provider would; records the routes called.</summary>
    private sealed class OrgHost : HttpMessageHandler
    {
        public List<string> Calls { get; } = new();

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.AbsolutePath.Split('/').Last();
            Calls.Add(route);
            var sent = request.Content?.ReadAsStringAsync(cancellationToken).Result ?? "";
            var body = route switch
            {
                "CreateOrganization" => "{\"DistinguishedName\":\"OU=acme,DC=test\",\"OrganizationId\":\"acme\"}",
                "CreateUser" => "0",
                "GetUserGeneralSettings" => sent.Contains("ann") ? "{\"JobTitle\":\"Engineer\"}" : "{\"JobTitle\":\"Clerk\"}",
                _ => "null",
            };
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }

    private sealed record Space(int CustomerId, int OtherCustomerId, int PackageId);

    private static Space Seed(EsDatabase db, int usersQuota)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var group = context.ResourceGroups.Single(g => g.GroupName == "Hosted Organizations");
        var server = new ServersEntity { ServerName = "org01", ServerUrl = "http://org01.test", Password = "s3cret" };
        context.AddRange(alpha, bravo, server);
        context.SaveChanges();
        var provider = new ProvidersEntity { GroupID = group.GroupID, ProviderName = "Organizations", DisplayName = "Organizations", ProviderType = "Organizations" };
        var quota = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users");
        context.Add(provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Organizations" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.AddRange(
            new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "" },
            new DomainsEntity { PackageID = space.PackageID, DomainName = "acme-mail.test", RegistrarName = "" },
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = usersQuota },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Organizations").QuotaID, QuotaValue = 1 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Domains").QuotaID, QuotaValue = -1 });
        context.SaveChanges();
        return new Space(alpha.UserID, bravo.UserID, space.PackageID);
    }

    private static OrganizationController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider);

    [Fact]
    public async Task Customer_creates_an_organization_with_a_domain_and_users_and_deletes_one()
    {
        using var db = new EsDatabase();
        var space = Seed(db, usersQuota: 5);
        var host = new OrgHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var orgs = Service(scope);

        var itemId = orgs.CreateOrganization(space.PackageId, "acme", "Acme", "acme.test", null);
        Assert.True(itemId > 0, $"CreateOrganization answered {itemId}");
        var row = orgs.GetRawOrganizationsPaged(space.PackageId, false, "ItemName", "%", "ItemName", -1, int.MaxValue).Tables[1].Rows.Cast<System.Data.DataRow>().Single();
        Assert.Equal(("acme", "True"), (row["OrganizationID"].ToString(), row["IsDefault"].ToString()));

        Assert.Equal(0, orgs.AddOrganizationDomain(itemId, "acme-mail.test"));
        Assert.Equal(new[] { "acme.test", "acme-mail.test" }, orgs.GetOrganizationDomains(itemId).Select(d => d.DomainName));

        var ann = orgs.CreateUser(itemId, "Ann Lee", "ann", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null);
        var ben = orgs.CreateUser(itemId, "Ben Ray", "ben", "acme-mail.test", "Passw0rd!y", null, null, true, false, null, false, null, null);
        Assert.True(ann > 0 && ben > 0);
        var page = await orgs.GetOrganizationUsersPagedSimple(itemId, null, "%an%", "DisplayName", 0, int.MaxValue, -1, 0, null, null, null, null);
        Assert.Equal(new[] { "ann@acme.test" }, page.PageUsers.Select(u => u.UserPrincipalName));

        Assert.Equal(0, orgs.DeleteUser(itemId, ben, false, false));
        var deleted = orgs.GetOrganizationDeletedUsersPaged(itemId, new DataQueryOptions());
        Assert.Equal(("Ben Ray", space.CustomerId), (deleted.PageDeletedUsers.Single().DisplayName, deleted.PageDeletedUsers.Single().DeletedBy));
        Assert.Equal(1, (await orgs.GetOrganizationUsersPaged(itemId, null, null, null, 0, 10, -1, 0, null, null)).RecordsCount);
        Assert.Equal(new[] { "CreateOrganization", "CreateOrganizationDomain", "CreateOrganizationDomain", "CreateUser", "CreateUser", "DeleteUser" }, host.Calls);
    }

    /// <summary>The users page's status and job title filters: a disabled user alone under "disabled", the directory's job title.</summary>
    [Fact]
    public async Task The_users_page_lists_by_status_and_by_job_title()
    {
        using var db = new EsDatabase();
        var space = Seed(db, usersQuota: 5);
        using var client = new HttpClient(new OrgHost());
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var orgs = Service(scope);
        var itemId = orgs.CreateOrganization(space.PackageId, "acme", "Acme", "acme.test", null);
        var ann = orgs.CreateUser(itemId, "Ann Lee", "ann", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null);
        var ben = orgs.CreateUser(itemId, "Ben Ray", "ben", "acme.test", "Passw0rd!y", null, null, true, false, null, false, null, null);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.ExchangeAccounts.Single(a => a.AccountID == ben).DisabledByCustomer = true;
        context.SaveChanges();

        async Task<string[]> Listed(int status, string? jobTitle) =>
            (await orgs.GetOrganizationUsersPagedSimple(itemId, null, null, null, 0, int.MaxValue, -1, status, null, "", jobTitle!, null!)).PageUsers.Select(u => u.DisplayName!).ToArray();
        Assert.Equal(new[] { "Ann Lee", "Ben Ray" }, await Listed(0, null));
        Assert.Equal(new[] { "Ben Ray" }, await Listed(1, null));
        Assert.Equal(new[] { "Ann Lee" }, await Listed(0, "engineer"));
    }

    [Fact]
    public void Users_are_refused_past_the_quota_with_an_empty_name_a_taken_address_or_a_weak_password()
    {
        using var db = new EsDatabase();
        var space = Seed(db, usersQuota: 1);
        using var client = new HttpClient(new OrgHost());
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var orgs = Service(scope);
        var itemId = orgs.CreateOrganization(space.PackageId, "acme", "Acme", "acme.test", null);

        Assert.Equal(OrganizationController.ErrorInvalidData, orgs.CreateUser(itemId, "Nobody", "", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null));
        Assert.Equal(OrganizationController.ErrorPasswordPolicy, orgs.CreateUser(itemId, "Ann Lee", "ann", "acme.test", "short", null, null, true, false, null, false, null, null));
        Assert.True(orgs.CreateUser(itemId, "Ann Lee", "ann", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null) > 0);
        Assert.Equal(OrganizationController.ErrorAccountNameExists, orgs.CreateUser(itemId, "Ann Again", "ann", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null));
        Assert.Equal(OrganizationController.ErrorQuotaExceeded, orgs.CreateUser(itemId, "Cy Do", "cy", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null));
        Assert.Equal(OrganizationController.ErrorOrgIdExists, orgs.CreateOrganization(space.PackageId, "acme", "Acme 2", "", null));
    }

    [Fact]
    public void Another_customer_can_not_read_or_change_the_organization()
    {
        using var db = new EsDatabase();
        var space = Seed(db, usersQuota: 5);
        using var client = new HttpClient(new OrgHost());
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        int itemId;
        using (var owner = db.Scope(space.CustomerId, UserRole.User))
            itemId = Service(owner).CreateOrganization(space.PackageId, "acme", "Acme", "acme.test", null);

        using var scope = db.Scope(space.OtherCustomerId, UserRole.User);
        var orgs = Service(scope);
        Assert.Throws<UnauthorizedAccessException>(() => orgs.GetOrganization(itemId));
        Assert.Throws<UnauthorizedAccessException>(() => orgs.GetOrganizationDomains(itemId));
        Assert.Equal(OrganizationController.ErrorAccessDenied, orgs.CreateUser(itemId, "Eve", "eve", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null));
        Assert.Equal(OrganizationController.ErrorAccessDenied, orgs.CreateOrganization(space.PackageId, "evil", "Evil", "", null));
        Assert.Empty(orgs.GetAllOrganizationsByUserId(space.OtherCustomerId));
    }

    [Fact]
    public async Task The_space_s_organization_is_its_default_one_before_the_first_by_name()
    {
        using var db = new EsDatabase();
        var space = Seed(db, usersQuota: 5);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var first = new ServiceItemsEntity { PackageID = space.PackageId, ItemName = "Alpha one" };
        var chosen = new ServiceItemsEntity { PackageID = space.PackageId, ItemName = "Beta two" };
        context.AddRange(first, chosen);
        context.SaveChanges();
        context.AddRange(new ExchangeOrganizationsEntity { ItemID = first.ItemID, OrganizationID = "one" },
            new ExchangeOrganizationsEntity { ItemID = chosen.ItemID, OrganizationID = "two" },
            new ServiceItemPropertiesEntity { ItemID = first.ItemID, PropertyName = "IsDefault", PropertyValue = "False" },
            new ServiceItemPropertiesEntity { ItemID = chosen.ItemID, PropertyName = "IsDefault", PropertyValue = "True" });
        context.SaveChanges();
        var proxies = new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(new Microsoft.AspNetCore.Http.HttpContextAccessor(), scope.ServiceProvider);

        var page = new TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.OrganizationSharedController(proxies, null!,
            new TalleRex.Tests.WebPortalServer.ServerFakes.Keys<TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.OrganizationSharedController>(), null!, null!, null!);

        Assert.Equal(chosen.ItemID, await page.GetOrganizationIdByPackageId(space.PackageId));
    }
}
