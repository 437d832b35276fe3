using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Microsoft 365 satellite services: licences (through the change page and by the space's quota of an offer),
/// Teams user plans, guest users, and the refusal of another customer's tenant. The cloud is a handler standing for
/// Core.Server's Microsoft Online routes. The page tests go through the es* client, which needs every service of
/// esMicrosoftOnlineServices registered (the Microsoft Online service itself included).
/// </summary>
public class MicrosoftOnlineSatellitesServiceTests
{
    private const string Offer = "CFQ7TTC0LH18:0001";
    private static readonly Guid Sku = Guid.Parse("05e9a617-0261-4cee-bb44-138d3ef5d965");

    /// <summary>Answers Core.Server's "MicrosoftOnlineServices/*" routes; records the route and body of each call.</summary>
    private sealed class MsolHost : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.AbsolutePath.Split('/')[^1];
            Calls.Add((route, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            var body = route switch
            {
                "AssignLicenseToUser" or "ChangeUserLicense" => $"\"{Sku}\"",
                "AssignLicenseToUsers" => $"{{\"SkuId\":\"{Sku}\",\"Items\":[]}}",
                "SetTeamsUserPlan" or "SetTeamsUserPlanMultiply" => "{\"IsSuccess\":true,\"Value\":true}",
                "GetTeamsUsers" => "[{\"UserPrincipalName\":\"ann@acme.test\",\"DisplayName\":\"Ann Lee\"},{\"UserPrincipalName\":\"ben@acme.test\",\"DisplayName\":\"Ben Ray\"}]",
                "GetGuestUsers" => "[{\"ObjectId\":\"11111111-1111-1111-1111-111111111111\",\"DisplayName\":\"Zed Guest\",\"UserPrincipalName\":\"zed_x.test#EXT#@acme.test\",\"LastSignInDateTime\":\"2020-01-01T00:00:00Z\"},"
                    + "{\"ObjectId\":\"22222222-2222-2222-2222-222222222222\",\"DisplayName\":\"Amy Guest\",\"UserPrincipalName\":\"amy_y.test#EXT#@acme.test\",\"LastSignInDateTime\":\"" + DateTime.UtcNow.ToString("O") + "\"}]",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private sealed record Tenant(int CustomerId, int OtherCustomerId, int PackageId, int ItemId, int Ann, int Ben, int Cy);

    /// <summary>Customer alpha: a space with a Microsoft Online service giving <paramref name="licences"/> of the offer, organization "acme" joined to a tenant with ann, ben and cy.</summary>
    private static Tenant Seed(EsDatabase db, int licences)
    {
        int alphaId, bravoId, packageId, itemId;
        var accounts = new List<int>();
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
            var group = context.ResourceGroups.FirstOrDefault(g => g.GroupName == "MicrosoftOnlineServices")
                ?? new ResourceGroupsEntity { GroupName = "MicrosoftOnlineServices", GroupOrder = 99, ShowGroup = true };
            var server = new ServersEntity { ServerName = "msol01", ServerUrl = "http://msol01.test", Password = "s3cret" };
            context.AddRange(alpha, bravo, server);
            if (group.GroupID == 0)
                context.Add(group);
            context.SaveChanges();
            var provider = new ProvidersEntity { GroupID = group.GroupID, ProviderName = "MicrosoftOnlineServices", DisplayName = "Microsoft Online", ProviderType = "MicrosoftOnlineServices" };
            var quota = new QuotasEntity
            {
                QuotaID = (context.Quotas.Max(q => (int?)q.QuotaID) ?? 0) + 1, GroupID = group.GroupID, QuotaName = QuotaValueInfo.MosQuotaNamePrefix + Offer,
                QuotaDescription = "Microsoft 365 Business Basic", QuotaTypeID = 2, QuotaOrder = 1,
            };
            context.AddRange(provider, quota, new O365OffersEntity { OfferId = Offer, DisplayName = "Microsoft 365 Business Basic", OfferUrl = "", UnitType = "Licenses" });
            context.SaveChanges();
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Microsoft 365" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(service, space);
            context.SaveChanges();
            var item = new ServiceItemsEntity { PackageID = space.PackageID, ServiceID = service.ServiceID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
            context.AddRange(item, new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID },
                new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = licences });
            context.SaveChanges();
            context.Add(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = "acme" });
            foreach (var name in new[] { "ann", "ben", "cy" })
            {
                var account = new ExchangeAccountsEntity
                {
                    ItemID = item.ItemID, AccountType = 7, AccountName = name, SamAccountName = name, DisplayName = name,
                    UserPrincipalName = name + "@acme.test", IsO365Account = true, AzureObjectId = Guid.NewGuid().ToString(),
                };
                context.Add(account);
                context.SaveChanges();
                accounts.Add(account.AccountID);
            }
            (alphaId, bravoId, packageId, itemId) = (alpha.UserID, bravo.UserID, space.PackageID, item.ItemID);
        }
        using (var scope = db.Scope(alphaId, UserRole.User))
            scope.ServiceProvider.GetRequiredService<IOrganizationController>()
                .UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = Guid.NewGuid(), TenantDefaultDomain = "acme.onmicrosoft.com" });
        return new Tenant(alphaId, bravoId, packageId, itemId, accounts[0], accounts[1], accounts[2]);
    }

    private static (ProxyProvider Proxies, AuthorizedUserProvider User) Portal(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    private static T Service<T>(IServiceScope scope) => ActivatorUtilities.CreateInstance<T>(scope.ServiceProvider);

    private static string Action(Tenant t, int accountId, string current, string next, bool remove) => $"{t.ItemId}|{accountId}|{current}|{next}|{remove}";

    [Fact]
    public async Task A_licence_goes_to_two_users_and_off_one_on_the_change_page_and_a_change_with_no_licence_chosen_is_refused()
    {
        using var db = new EsDatabase();
        var t = Seed(db, licences: 5);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(t.CustomerId, UserRole.User);
        var (proxies, user) = Portal(scope, t.CustomerId, "alpha");
        var page = new ChangeO365LicensesController(proxies, user, NullLogger<ChangeO365LicensesController>.Instance);
        // The page offers the space's offer (a licence, not a software offer) with the plan's count.
        var offered = Assert.Single(await page.GetOffersQuotas(t.ItemId));
        Assert.Equal(("Mos.O." + Offer, 5, 0), (offered.QuotaName, offered.QuotaAllocatedValue, offered.QuotaUsedValue));

        Assert.Equal(0, await page.ApplyChanges(t.ItemId, [Action(t, t.Ann, "", Offer, false), Action(t, t.Ben, "", Offer, false)]));
        Assert.Equal(0, await page.ApplyChanges(t.ItemId, [Action(t, t.Ben, Offer, "", true)]));
        await Assert.ThrowsAnyAsync<ApiException>(() => page.ApplyChanges(t.ItemId, [Action(t, t.Cy, "", "", false)]));

        var licences = await proxies.MicrosoftOnline.GetUsersO365LicensesAsync(t.ItemId, [t.Ann, t.Ben, t.Cy], false);
        Assert.Equal((1, 0, 0), (licences[t.Ann].Length, licences[t.Ben].Length, licences[t.Cy].Length));
        Assert.Equal(Sku, licences[t.Ann][0].SkuId);
        Assert.Equal(["GetMosSubscriptionsSimplify", "AssignLicenseToUser", "AssignLicenseToUser", "RemoveLicenseFromUserBySkuId"], host.Calls.Select(c => c.Route));
    }

    [Fact]
    public async Task A_licence_change_that_the_tenant_fails_is_reported_as_failed_on_the_change_page()
    {
        using var db = new EsDatabase();
        var t = Seed(db, licences: 5);
        // Core.Server's Microsoft Online routes answer 500, as when the provider's call to the tenant fails.
        using var client = new HttpClient(new FailingHost());
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(t.CustomerId, UserRole.User);
        var (proxies, user) = Portal(scope, t.CustomerId, "alpha");
        var page = new ChangeO365LicensesController(proxies, user, NullLogger<ChangeO365LicensesController>.Instance);

        var refused = await Assert.ThrowsAnyAsync<ApiException>(() => page.ApplyChanges(t.ItemId, [Action(t, t.Ann, "", Offer, false)]));
        Assert.Equal(Office365LicensesController.ErrorLicenseChangeFailed, refused.Errors.Single().Code);
        Assert.Empty((await proxies.MicrosoftOnline.GetUsersO365LicensesAsync(t.ItemId, [t.Ann], false))[t.Ann]);
    }

    private sealed class FailingHost : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(HttpStatusCode.InternalServerError) { Content = new StringContent("tenant unreachable") });
    }

    [Fact]
    public async Task A_teams_plan_is_added_listed_given_to_a_user_and_kept_while_a_user_holds_it()
    {
        using var db = new EsDatabase();
        var t = Seed(db, licences: 5);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(t.CustomerId, UserRole.User);
        var (proxies, user) = Portal(scope, t.CustomerId, "alpha");
        var page = new MicrosoftTeamUsersController(proxies, user);

        await page.AddOrUpdateTeamsUserPlan(new TeamsUserPlanUi { ItemId = t.ItemId, CustomerId = t.CustomerId, PlanName = "Sales" });
        var plan = Assert.Single(await page.GetTeamsUserPlans(t.ItemId, t.CustomerId));
        Assert.Equal(("Sales", false), (plan.PlanName, plan.IsReadOnly));
        Assert.True(await page.SetTeamsUserPlan(t.ItemId, t.Ann, plan.Id));
        Assert.Equal(["ann@acme.test"], (await page.GetTeamsUsersByPlanId(t.ItemId, plan.Id)).Select(u => u.UserPrincipalName));
        Assert.Equal(TeamsController.ErrorPlanInUse, await page.DeleteTeamsUserPlan(plan.Id));
        Assert.Contains(host.Calls, c => c.Route == "SetTeamsUserPlan" && c.Body.Contains("ann@acme.test"));
    }

    [Fact]
    public void The_space_quota_of_an_offer_bounds_its_licences_and_an_unchosen_offer_is_refused()
    {
        using var db = new EsDatabase();
        var t = Seed(db, licences: 2);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(t.CustomerId, UserRole.User);
        var licences = Service<Office365LicensesController>(scope);

        Assert.Equal(Office365LicensesController.OfferNotSelected,
            licences.AddO365LicenseToUser(new O365UserLicense { ItemId = t.ItemId, AccountId = t.Ann }, false).ErrorCodes.Single());
        Assert.Equal(Office365LicensesController.ErrorOfferNotSelected,
            licences.RunAssignO365LicenseTask(t.ItemId, new O365UserLicense { OfferId = "" }, [t.Ann], null!));
        Assert.Equal(Office365LicensesController.ErrorLicenseQuotaExceeded,
            licences.RunAssignO365LicenseTask(t.ItemId, new O365UserLicense { OfferId = Offer }, [t.Ann, t.Ben, t.Cy], null!));
        Assert.Empty(host.Calls);

        Assert.All(licences.AddO365LicenseToUsers(new O365UserLicense { ItemId = t.ItemId, OfferId = Offer }, [t.Ann, t.Ben]), i => Assert.Null(i.StatusCode));
        // Account 0 stands for the whole organization (the users list's licence filter).
        Assert.Equal(2, licences.GetUserO365Licenses(t.ItemId, 0, false, false).Count);
        var third = licences.AddO365LicenseToUser(new O365UserLicense { ItemId = t.ItemId, AccountId = t.Cy, OfferId = Offer }, false);
        Assert.Equal((false, Office365LicensesController.QuotaExceeded), (third.IsSuccess, third.ErrorCodes.Single()));
        // The organization's statistics count the offer's licences against the plan; it is no software offer.
        var quota = Assert.Single(scope.ServiceProvider.GetRequiredService<IOrganizationController>().GetOrganizationStatisticsByOrganization(t.ItemId).O365Offers);
        Assert.Equal((2, 2, true), (quota.QuotaAllocatedValue, quota.QuotaUsedValue, quota.QuotaExhausted));
        Assert.Empty(licences.GetPackageSoftwareQuotas(t.PackageId));
        Assert.Equal(["AssignLicenseToUsers"], host.Calls.Select(c => c.Route));
    }

    [Fact]
    public void Guest_users_page_by_their_last_sign_in_and_another_customer_can_not_reach_the_tenant()
    {
        using var db = new EsDatabase();
        var t = Seed(db, licences: 2);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using (var scope = db.Scope(t.CustomerId, UserRole.User))
        {
            var guests = Service<GuestUsersController>(scope);
            var all = guests.GetGuestUsersPaged(t.ItemId, NoLoginFilter.Any, "", "", "DisplayName", 0, 10);
            Assert.Equal((2, "Amy Guest"), (all.RecordsCount, all.GuestUsersPage[0].DisplayName));
            var idle = guests.GetGuestUsersPaged(t.ItemId, NoLoginFilter.NoLogin90, "", "", "", 0, 10);
            Assert.Equal(["Zed Guest"], idle.GuestUsersPage.Select(g => g.DisplayName));
            guests.UpdateGuestUserExpirationTime(t.ItemId, "11111111-1111-1111-1111-111111111111", 30);
            Assert.Equal(DateTime.UtcNow.Date.AddDays(30), guests.GetGuestUsers(t.ItemId).Single(g => g.DisplayName == "Zed Guest").ExpirationTime);
        }
        var calls = host.Calls.Count;
        using (var other = db.Scope(t.OtherCustomerId, UserRole.User))
        {
            Assert.Throws<UnauthorizedAccessException>(() => Service<GuestUsersController>(other).GetGuestUsers(t.ItemId));
            Assert.Throws<UnauthorizedAccessException>(() => Service<Office365LicensesController>(other).GetUserO365Licenses(t.ItemId, t.Ann, false, false));
            Assert.Throws<UnauthorizedAccessException>(() => Service<TeamsController>(other).GetTeamsUserPlans(t.ItemId, t.CustomerId));
            Assert.Throws<UnauthorizedAccessException>(() => Service<Office365LicensesController>(other)
                .RunAssignO365LicenseTask(t.ItemId, new O365UserLicense { OfferId = Offer }, [t.Ann], null!));
        }
        Assert.Equal(calls, host.Calls.Count);
    }
}
