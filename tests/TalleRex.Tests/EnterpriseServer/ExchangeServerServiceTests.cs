using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Exchange Server work on an organization: mailboxes, a distribution list and a mailbox plan, from the portal's es*
/// client down to the service and SQLite. The hosts (Active Directory, Exchange) are stood in for at Core.Server's HTTP
/// routes, which record what they are asked.
/// </summary>
public class ExchangeServerServiceTests
{
    /// <summary>Answers Core.Server's "Organizations/*" and "ExchangeServer/*" routes; records the route and body of each call.</summary>
    private sealed class ExchangeHost : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        /// <summary>A route that the host answers with a server error.</summary>
        public string? Refused { get; init; }

        public string Body(string route) => Calls.Last(c => c.Route == route).Body;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var parts = request.RequestUri!.AbsolutePath.Split('/');
            var route = parts[^2] == "ExchangeServer" ? parts[^1] : $"{parts[^2]}/{parts[^1]}";
            Calls.Add((route, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            if (route == Refused)
                return new HttpResponseMessage(HttpStatusCode.InternalServerError) { Content = new StringContent("The mailbox is on hold.") };
            var body = route switch
            {
                "Organizations/CreateOrganization" => "{\"DistinguishedName\":\"OU=acme,DC=test\",\"OrganizationId\":\"acme\"}",
                "Organizations/CreateUser" => "0",
                "CreateMailEnableUser" => "{\"Result\":\"ok\"}",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private sealed record Space(int CustomerId, int OtherCustomerId, int PackageId);

    /// <summary>Customers alpha (a space with organizations and Exchange, domain acme.test) and bravo.</summary>
    private static Space Seed(EsDatabase db, int diskSpaceMB)
    {
        using var scope = db.Scope(1);
        return Seed(scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), diskSpaceMB);
    }

    private static Space Seed(EnterpriseServerContext context, int diskSpaceMB)
    {
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var orgGroup = context.ResourceGroups.Single(g => g.GroupName == "Hosted Organizations");
        var exGroup = context.ResourceGroups.Single(g => g.GroupName == "Exchange");
        var server = new ServersEntity { ServerName = "ex01", ServerUrl = "http://ex01.test", Password = "s3cret" };
        context.AddRange(alpha, bravo, server);
        context.SaveChanges();
        var orgProvider = new ProvidersEntity { GroupID = orgGroup.GroupID, ProviderName = "Organizations", DisplayName = "Organizations", ProviderType = "Organizations" };
        var exProvider = new ProvidersEntity { GroupID = exGroup.GroupID, ProviderName = "Exchange2019", DisplayName = "Exchange 2019", ProviderType = "Exchange2019" };
        var disk = context.Quotas.Single(q => q.QuotaName == "Exchange2007.DiskSpace");
        var orgs = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Organizations");
        var users = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users");
        context.AddRange(orgProvider, exProvider);
        context.SaveChanges();
        var orgService = new ServicesEntity { ServerID = server.ServerID, ProviderID = orgProvider.ProviderID, ServiceName = "Organizations" };
        var exService = new ServicesEntity { ServerID = server.ServerID, ProviderID = exProvider.ProviderID, ServiceName = "Exchange" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(orgService, exService, space);
        context.SaveChanges();
        context.AddRange(
            new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "" },
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = orgService.ServiceID },
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = exService.ServiceID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = orgGroup.GroupID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = exGroup.GroupID },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = disk.QuotaID, QuotaValue = diskSpaceMB },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = orgs.QuotaID, QuotaValue = 1 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = users.QuotaID, QuotaValue = 5 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "Exchange2007.Mailboxes").QuotaID, QuotaValue = -1 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "Exchange2007.DistributionLists").QuotaID, QuotaValue = -1 });
        context.SaveChanges();
        return new Space(alpha.UserID, bravo.UserID, space.PackageID);
    }

    /// <summary>An organization "acme" of the space with users ann and ben; answers its item and the users' accounts.</summary>
    private static (int ItemId, int Ann, int Ben) Organization(IServiceScope scope, Space space)
    {
        var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider);
        var itemId = orgs.CreateOrganization(space.PackageId, "acme", "Acme", "acme.test", null);
        var ann = orgs.CreateUser(itemId, "Ann Lee", "ann", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null);
        var ben = orgs.CreateUser(itemId, "Ben Ray", "ben", "acme.test", "Passw0rd!y", null, null, true, false, null, false, null, null);
        Assert.True(itemId > 0 && ann > 0 && ben > 0, $"organization {itemId}, users {ann} {ben}");
        return (itemId, ann, ben);
    }

    private static ProxyProvider Portal(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider);
    }

    private static Task<int> CreateMailbox(TalleRex.EnterpriseServer.ClientBuiltin.esExchangeServer exchange, int itemId, int accountId, string name) =>
        exchange.CreateMailboxAsync(itemId, accountId, ExchangeAccountType.Mailbox, null!, null!, name, "acme.test", null!, null!, false, null!,
            0, 0, null!, false, false, false, null!, null!, null);

    [Fact]
    public async Task Two_users_get_mailboxes_a_list_holds_both_one_gets_a_plan_an_empty_address_is_refused_and_one_is_deleted()
    {
        using var db = new EsDatabase();
        var space = Seed(db, diskSpaceMB: -1);
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var (itemId, ann, ben) = Organization(scope, space);
        var exchange = Portal(scope, space.CustomerId, "alpha").ExchangeServer;

        Assert.Equal(ann, await CreateMailbox(exchange, itemId, ann, "ann"));
        Assert.Equal(ben, await CreateMailbox(exchange, itemId, ben, "ben"));
        Assert.Equal(new[] { "ann@acme.test", "ben@acme.test" },
            (await exchange.GetAccountsAsync(itemId, ExchangeAccountType.Mailbox)).Select(a => a.PrimaryEmailAddress).OrderBy(a => a));

        var listId = await exchange.CreateDistributionListAsync(itemId, "Team", "team", "acme.test", new[] { ann });
        Assert.True(listId > 0, $"CreateDistributionList answered {listId}");
        var names = (await exchange.GetAccountsAsync(itemId, ExchangeAccountType.Mailbox)).Select(a => a.AccountName).ToArray();
        Assert.Equal(0, await exchange.SetDistributionListGeneralSettingsAsync(itemId, listId, "Team", false, new[] { names[0] }, names, null!, 0));
        Assert.All(names, n => Assert.Contains($"\"{n}\"", host.Body("SetDistributionListGeneralSettings")));

        var planId = await exchange.AddExchangeMailboxPlanAsync(itemId, new ExchangeMailboxPlan { MailboxPlan = "Basic", MailboxSizeMB = 1024, IssueWarningPct = 90, ProhibitSendPct = 95, ProhibitSendReceivePct = 100, EnableOWA = true });
        Assert.Equal(0, await exchange.SetExchangeMailboxPlanAsync(itemId, ann, planId, 0, false));
        Assert.Equal(planId, (await exchange.GetAccountAsync(itemId, ann)).MailboxPlanId);

        Assert.Equal(ExchangeServerController.ErrorInvalidData, await CreateMailbox(exchange, itemId, ben, ""));

        Assert.Equal(0, await exchange.DeleteMailboxAsync(itemId, ben));
        Assert.Null(await exchange.GetAccountAsync(itemId, ben));
        Assert.Equal(new[] { "CreateMailEnableUser", "CreateMailEnableUser", "CreateDistributionList", "SetDistributionListGeneralSettings", "SetMailboxAdvancedSettings", "DeleteMailbox" },
            host.Calls.Select(c => c.Route).Where(r => !r.Contains('/')));
    }

    [Fact]
    public async Task A_mailbox_that_the_host_refuses_to_delete_is_told_to_the_user_in_the_fail_template()
    {
        using var db = new EsDatabase();
        using var letters = new ScheduledTaskRun(db);
        var space = Seed(db, diskSpaceMB: -1);
        var host = new ExchangeHost { Refused = "DisableMailbox" };
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var (itemId, ann, _) = Organization(scope, space);
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Users.Single(u => u.UserID == space.CustomerId).Email = "alpha@acme.test";
        scope.ServiceProvider.GetRequiredService<global::TalleRex.EnterpriseServer.Code.Users.IUserController>().SetMailTemplate(space.CustomerId,
            new global::TalleRex.EnterpriseServer.Base.MailTemplate.MailTemplateItem { Name = "DeleteMailboxFailMessage", Subject = "[Email] of [Organization] is kept", TextBody = "[Error]" });
        var exchange = Portal(scope, space.CustomerId, "alpha").ExchangeServer;
        Assert.Equal(ann, await CreateMailbox(exchange, itemId, ann, "ann"));

        // The mailbox delete page's delete that keeps the user.
        await Assert.ThrowsAnyAsync<Exception>(() => exchange.DisableMailboxAsync(itemId, ann, [], false));
        var letter = Assert.Single(letters.Letters);
        Assert.Equal(("alpha@acme.test", "ann@acme.test of Acme is kept"), (letter.To, letter.Subject));
        Assert.Equal(ExchangeAccountType.Mailbox, (await exchange.GetAccountAsync(itemId, ann)).AccountType);
    }

    [Fact]
    public void A_plan_is_kept_within_the_space_quota_and_gives_the_mailbox_its_quotas_in_KB()
    {
        using var db = new EsDatabase();
        var space = Seed(db, diskSpaceMB: 1024);
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var (itemId, ann, _) = Organization(scope, space);
        var exchange = ActivatorUtilities.CreateInstance<ExchangeServerController>(scope.ServiceProvider);

        var planId = exchange.AddExchangeMailboxPlan(itemId, new ExchangeMailboxPlan { MailboxPlan = "Big", MailboxSizeMB = 4096, IssueWarningPct = 90, ProhibitSendPct = 95, ProhibitSendReceivePct = 100 });
        Assert.Equal((1024, true), (exchange.GetExchangeMailboxPlan(itemId, planId).MailboxSizeMB, exchange.GetExchangeMailboxPlan(itemId, planId).IsDefault));
        Assert.Equal(ann, exchange.CreateMailbox(itemId, ann, ExchangeAccountType.Mailbox, null!, null!, "ann", "acme.test", null!, null!, false, null!, 0, 0, null!, false, false, false, null!, null!, null));

        Assert.Matches("\"issueWarningKB\":\\s*943718", host.Body("CreateMailEnableUser"));
        Assert.Matches("\"prohibitSendReceiveKB\":\\s*1048576", host.Body("CreateMailEnableUser"));
        Assert.Equal(planId, exchange.GetAccount(itemId, ann).MailboxPlanId);
        Assert.Equal(ExchangeServerController.ErrorPlanInUse, exchange.DeleteExchangeMailboxPlan(itemId, planId));
    }

    [Fact]
    public void Another_customer_can_not_reach_the_organization_s_mailboxes()
    {
        using var db = new EsDatabase();
        var space = Seed(db, diskSpaceMB: -1);
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        int itemId, ann;
        using (var owner = db.Scope(space.CustomerId, UserRole.User))
        {
            (itemId, ann, _) = Organization(owner, space);
            Assert.Equal(ann, ActivatorUtilities.CreateInstance<ExchangeServerController>(owner.ServiceProvider).CreateMailbox(itemId, ann,
                ExchangeAccountType.Mailbox, null!, null!, "ann", "acme.test", null!, null!, false, null!, 0, 0, null!, false, false, false, null!, null!, null));
        }
        using var scope = db.Scope(space.OtherCustomerId, UserRole.User);
        var exchange = ActivatorUtilities.CreateInstance<ExchangeServerController>(scope.ServiceProvider);

        Assert.Throws<UnauthorizedAccessException>(() => exchange.GetAccount(itemId, ann));
        Assert.Throws<UnauthorizedAccessException>(() => exchange.GetAccountsPaged(itemId, "1", null!, null!, null!, 0, 10, false, 0));
        Assert.Equal(ExchangeServerController.ErrorAccessDenied, exchange.DeleteMailbox(itemId, ann));
        Assert.Equal(ExchangeServerController.ErrorAccessDenied, exchange.SetExchangeMailboxPlan(itemId, ann, 1, 0, false));
        Assert.DoesNotContain(host.Calls, c => c.Route == "DeleteMailbox");
    }

    /// <summary>The portal server on a database of its own, the space seeded and its organization made; a request of the space's owner in scope.</summary>
    private static (WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program> Portal, IServiceScope Scope, Space Space, int ItemId, int Ann) PortalRequest()
    {
        var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"tallerex-test-{Guid.NewGuid():N}.db");
        var portal = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:EnterpriseServer", $"Data Source={path}"));
        Space space;
        using (var admin = portal.Services.CreateScope())
        {
            admin.ServiceProvider.GetRequiredService<SecurityContext>().SetUser(1, 0, UserRole.Administrator, false, null);
            space = Seed(admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), diskSpaceMB: -1);
        }
        var scope = portal.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<SecurityContext>().SetUser(space.CustomerId, 0, UserRole.User, false, null);
        var (itemId, ann, _) = Organization(scope, space);
        var request = Request(Claims(new UserInfo { UserId = space.CustomerId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
        request.RequestServices = scope.ServiceProvider;
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = request;
        return (portal, scope, space, itemId, ann);
    }

    [Fact]
    public async Task The_create_mailbox_page_gets_its_options_from_one_request()
    {
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        var (portal, scope, space, itemId, _) = PortalRequest();
        using var _portal = portal;
        using var _scope = scope;

        var options = await ActivatorUtilities.CreateInstance<ActiveUsersCreateController>(scope.ServiceProvider).GetOptions(itemId, space.PackageId, 0);

        Assert.True(options.ExchangeSectionVisible);
    }

    [Fact]
    public async Task The_delete_page_opens_for_a_mailbox_with_no_plan_and_an_unnamed_plan_is_refused_with_its_message()
    {
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        var (portal, scope, space, itemId, ann) = PortalRequest();
        using var _portal = portal;
        using var _scope = scope;
        Assert.Equal(ann, ActivatorUtilities.CreateInstance<ExchangeServerController>(scope.ServiceProvider).CreateMailbox(itemId, ann,
            ExchangeAccountType.Mailbox, null!, null!, "ann", "acme.test", null!, null!, false, null!, 0, 0, null!, false, false, false, null!, null!, null));

        var model = await ActivatorUtilities.CreateInstance<MailboxDeleteService>(scope.ServiceProvider).GetMailboxDeleteModel(itemId, space.PackageId, ann);
        Assert.Equal((ann, false), (model.Account.AccountId, model.Disabled));

        var plans = ActivatorUtilities.CreateInstance<TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.MailboxPlansController>(scope.ServiceProvider);
        var refused = await Assert.ThrowsAsync<ApiException>(() => plans.AddExchangeMailboxPlan(itemId, new ExchangeMailboxPlanUi { MailboxPlan = "" }));
        Assert.Equal("A required value is missing or not valid.", refused.Errors.Single().Message);
    }

    [Fact]
    public async Task The_create_mailbox_page_s_user_picker_lists_the_organization_s_users()
    {
        using var db = new EsDatabase();
        var space = Seed(db, diskSpaceMB: -1);
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var (itemId, _, _) = Organization(scope, space);
        var folders = Portal(scope, space.CustomerId, "alpha").CynedexCloudFolders;

        Assert.Equal(new[] { "Ann Lee", "Ben Ray" }, (await folders.SearchESAccountsAsync(itemId, "", "%", "")).Select(a => a.DisplayName));
        Assert.Equal(new[] { "Ben Ray" }, (await folders.SearchESAccountsAsync(itemId, "", "%ben%", "")).Select(a => a.DisplayName));
    }

    [Fact]
    public void The_space_s_mailbox_quota_refuses_a_mailbox_over_it()
    {
        using var db = new EsDatabase();
        var space = Seed(db, diskSpaceMB: -1);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.PackageQuotas.Single(q => q.PackageID == space.PackageId && q.QuotaID == context.Quotas.Single(c => c.QuotaName == "Exchange2007.Mailboxes").QuotaID).QuotaValue = 1;
            context.SaveChanges();
        }
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(space.CustomerId, UserRole.User);
        var (itemId, ann, ben) = Organization(scope, space);
        var exchange = ActivatorUtilities.CreateInstance<ExchangeServerController>(scope.ServiceProvider);

        Assert.Equal(ann, exchange.CreateMailbox(itemId, ann, ExchangeAccountType.Mailbox, null!, null!, "ann", "acme.test", null!, null!, false, null!, 0, 0, null!, false, false, false, null!, null!, null));
        Assert.Equal(ExchangeServerController.ErrorQuotaExceeded, exchange.CreateMailbox(itemId, ben, ExchangeAccountType.Mailbox, null!, null!, "ben", "acme.test", null!, null!, false, null!, 0, 0, null!, false, false, false, null!, null!, null));
        Assert.Single(host.Calls, c => c.Route == "CreateMailEnableUser");
    }

    [Fact]
    public async Task A_plan_saved_with_empty_percentages_opens_with_them_empty_and_leaves_its_mailboxes_unlimited()
    {
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        var (portal, scope, space, itemId, ann) = PortalRequest();
        using var _portal = portal;
        using var _scope = scope;
        var plans = ActivatorUtilities.CreateInstance<TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.MailboxPlansController>(scope.ServiceProvider);

        var planId = await plans.AddExchangeMailboxPlan(itemId, new ExchangeMailboxPlanUi { MailboxPlan = "Basic", MailboxSizeMB = 1024 });
        var plan = await plans.GetExchangeMailboxPlan(itemId, planId);
        Assert.Equal(new int?[] { null, null, null, null }, new[] { plan.IssueWarningPct, plan.ProhibitSendPct, plan.ProhibitSendReceivePct, plan.RecoverableItemsWarningPct });
        // The plans page asks the space whether its plans may be changed.
        Assert.Equal("HostedSolution.ManageExchangeMailboxPlans",
            (await ActivatorUtilities.CreateInstance<PackageQuotasController>(scope.ServiceProvider).GetQuota(space.PackageId, QuotaUi.OrganizationManageExchangeMailboxplans)).QuotaName);

        // The plan is the organization's default: the mailbox gets no limit from its empty percentages.
        Assert.Equal(ann, ActivatorUtilities.CreateInstance<ExchangeServerController>(scope.ServiceProvider).CreateMailbox(itemId, ann,
            ExchangeAccountType.Mailbox, null!, null!, "ann", "acme.test", null!, null!, false, null!, 0, 0, null!, false, false, false, null!, null!, null));
        Assert.Matches("\"issueWarningKB\":\\s*-1", host.Body("CreateMailEnableUser"));
        Assert.Matches("\"prohibitSendKB\":\\s*-1", host.Body("CreateMailEnableUser"));
        Assert.Matches("\"prohibitSendReceiveKB\":\\s*-1", host.Body("CreateMailEnableUser"));
    }

    [Fact]
    public async Task The_mailbox_list_shows_a_new_mailbox_s_forwarding_off_without_asking_the_provider()
    {
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        var (portal, scope, _, itemId, ann) = PortalRequest();
        using var _portal = portal;
        using var _scope = scope;
        Assert.Equal(ann, ActivatorUtilities.CreateInstance<ExchangeServerController>(scope.ServiceProvider).CreateMailbox(itemId, ann,
            ExchangeAccountType.Mailbox, null!, null!, "ann", "acme.test", null!, null!, false, null!, 0, 0, null!, false, false, false, null!, null!, null));

        var rows = await ActivatorUtilities.CreateInstance<MailboxesController>(scope.ServiceProvider)
            .GetExchangeServerMailboxesPaged(new MailboxTablePagedFilter { OrgItemId = itemId, DisplayUserMailboxes = true, PageSize = 10 });

        // The page asks the provider (GetForwardingEnabled) only for a row whose forwarding is not known.
        Assert.False(Assert.Single(rows).ForwardingEnabled);
    }

    [Fact]
    public async Task A_new_install_s_administrator_space_on_a_plan_holds_the_organization_of_the_global_mailbox_plans()
    {
        using var db = new EsDatabase();
        Seed(db, diskSpaceMB: -1);
        var host = new ExchangeHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var plan = new HostingPlansEntity { UserID = 1, PlanName = "Admin", ServerID = context.Servers.Single().ServerID, Available = true };
        context.Add(plan);
        context.SaveChanges();
        foreach (var group in new[] { "Hosted Organizations", "Exchange" })
            context.Add(new HostingPlanResourcesEntity { PlanID = plan.PlanID, GroupID = context.ResourceGroups.Single(g => g.GroupName == group).GroupID });
        context.Add(new HostingPlanQuotasEntity { PlanID = plan.PlanID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Organizations").QuotaID, QuotaValue = 1 });
        context.SaveChanges();
        var packages = ActivatorUtilities.CreateInstance<TalleRex.EnterpriseServer.Code.Packages.PackageController>(scope.ServiceProvider);

        // Space 1 is the administrator's; given a plan, it takes the plan's server and its services.
        var space = packages.GetPackage(1);
        Assert.Equal(1, space.UserId);
        space.PlanId = plan.PlanID;
        Assert.Equal(0, packages.UpdatePackage(space).Result);
        var itemId = ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider).CreateOrganization(1, "acme", "Acme", null!, null);

        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Customer)) };
        var plans = new TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.MailboxPlansController(new ProxyProvider(accessor, scope.ServiceProvider), null!, null!);
        var planId = await plans.AddExchangeMailboxPlan(null, new ExchangeMailboxPlanUi { MailboxPlan = "Global", MailboxSizeMB = 1024 });
        Assert.Equal(itemId, (await plans.GetExchangeMailboxPlan(itemId, planId)).ItemId);
        Assert.Equal("Global", Assert.Single(await plans.GetExchangeMailboxPlans(null)).MailboxPlan);
    }
}
