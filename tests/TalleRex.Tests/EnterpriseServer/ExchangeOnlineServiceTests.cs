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
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Exchange Online work on an organization's tenant, from the portal's es* client down to the service and SQLite. The
/// tenant is stood in for at Core.Server's "MicrosoftOnlineServices/*" routes, which record what they are asked.
/// </summary>
public class ExchangeOnlineServiceTests
{
    private const string RuleGuid = "5a0c7b4e-93f1-4f7a-9d55-0c5b3e1f2a77";

    private sealed class TenantHost : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        public string Body(string route) => Calls.Last(c => c.Route == route).Body;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var parts = request.RequestUri!.AbsolutePath.Split('/');
            var route = parts[^2] == "MicrosoftOnlineServices" ? parts[^1] : $"{parts[^2]}/{parts[^1]}";
            Calls.Add((route, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            var body = route switch
            {
                "Organizations/CreateOrganization" => "{\"DistinguishedName\":\"OU=acme,DC=test\",\"OrganizationId\":\"acme\"}",
                "GetExchangeOnlineMailBoxes" => "[{\"UserPrincipalName\":\"ann@acme.test\",\"PrimarySmtpAddress\":\"ann@acme.test\",\"DisplayName\":\"Ann Lee\",\"TypeDetails\":0}," +
                                                "{\"UserPrincipalName\":\"room1@acme.test\",\"PrimarySmtpAddress\":\"room1@acme.test\",\"DisplayName\":\"Room 1\",\"TypeDetails\":2}]",
                "DistributionGroupWithEmailAddressExists" => "false",
                "GetMailboxRules" => "[]",
                "CreateMailboxRule" => "\"rule-1\"",
                "CreateTransportRule" => $"\"{RuleGuid}\"",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    internal sealed record Org(int CustomerId, int OtherCustomerId, int ItemId, int Ann, int Ben);

    /// <summary>
    /// Customers alpha (a space with organizations and Exchange Online, organization "acme" on acme.test in a tenant, its
    /// Microsoft 365 users ann and ben) and bravo.
    /// </summary>
    internal static Org Seed(EsDatabase db, bool exchangeOnline = true)
    {
        int alphaId, bravoId, packageId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
            var orgGroup = context.ResourceGroups.Single(g => g.GroupName == "Hosted Organizations");
            var eoGroup = context.ResourceGroups.SingleOrDefault(g => g.GroupName == "ExchangeOnline");
            if (eoGroup == null)
                context.Add(eoGroup = new ResourceGroupsEntity { GroupID = context.ResourceGroups.Max(g => g.GroupID) + 1, GroupName = "ExchangeOnline", GroupOrder = 99, ShowGroup = true });
            var server = new ServersEntity { ServerName = "cs01", ServerUrl = "http://cs01.test", Password = "s3cret" };
            context.AddRange(alpha, bravo, server);
            context.SaveChanges();
            var orgProvider = new ProvidersEntity { GroupID = orgGroup.GroupID, ProviderName = "Organizations", DisplayName = "Organizations", ProviderType = "Organizations" };
            var eoProvider = new ProvidersEntity { GroupID = eoGroup.GroupID, ProviderName = "ExchangeOnlineTest", DisplayName = "Exchange Online", ProviderType = "ExchangeOnline" };
            context.AddRange(orgProvider, eoProvider);
            context.SaveChanges();
            var orgService = new ServicesEntity { ServerID = server.ServerID, ProviderID = orgProvider.ProviderID, ServiceName = "Organizations" };
            var eoService = new ServicesEntity { ServerID = server.ServerID, ProviderID = eoProvider.ProviderID, ServiceName = "Exchange Online" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(orgService, eoService, space);
            context.SaveChanges();
            context.AddRange(
                new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "" },
                new PackageServicesEntity { PackageID = space.PackageID, ServiceID = orgService.ServiceID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = orgGroup.GroupID },
                new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Organizations").QuotaID, QuotaValue = 1 },
                new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users").QuotaID, QuotaValue = 5 });
            if (exchangeOnline)
                context.AddRange(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = eoService.ServiceID },
                    new PackageResourcesEntity { PackageID = space.PackageID, GroupID = eoGroup.GroupID });
            context.SaveChanges();
            (alphaId, bravoId, packageId) = (alpha.UserID, bravo.UserID, space.PackageID);
        }
        using var owner = db.Scope(alphaId, UserRole.User);
        var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(owner.ServiceProvider);
        var itemId = orgs.CreateOrganization(packageId, "acme", "Acme", "acme.test", null);
        Assert.True(itemId > 0, $"CreateOrganization answered {itemId}");
        orgs.UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = Guid.NewGuid(), TenantDefaultDomain = "acme.onmicrosoft.com" });
        var db2 = owner.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        ExchangeAccountsEntity User(string name, string display) => new()
        {
            ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = name, DisplayName = display,
            PrimaryEmailAddress = $"{name}@acme.test", UserPrincipalName = $"{name}@acme.test", IsO365Account = true, CreatedDate = DateTime.Now,
        };
        var ann = User("ann", "Ann Lee");
        var ben = User("ben", "Ben Ray");
        db2.ExchangeAccounts.AddRange(ann, ben);
        db2.SaveChanges();
        return new Org(alphaId, bravoId, itemId, ann.AccountID, ben.AccountID);
    }

    private static ProxyProvider Portal(IServiceScope scope, int userId, string name, UserRole role = UserRole.User)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = role }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider);
    }

    private static (TenantHost Host, IDisposable Route) StandIn()
    {
        var host = new TenantHost();
        var client = new HttpClient(host);
        return (host, ServiceProxyFactory.UseHttpClient(_ => client));
    }

    [Fact]
    public async Task Mailboxes_are_listed_with_the_panel_s_accounts_and_one_becomes_a_shared_mailbox()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var online = Portal(scope, org.CustomerId, "alpha").ExchangeOnline;

        var users = await online.GetExchangeOnlineMailboxesAsync(org.ItemId, "0", null!, null!, null!, 0, 10);
        Assert.Equal((1, "ann@acme.test", org.Ann), (users.TotalCount, users.Items.Single().UserPrincipalName, users.Items.Single().AccountId));
        Assert.Equal(new[] { "room1@acme.test" }, (await online.GetExchangeOnlineMailboxesAsync(org.ItemId, "2,3", null!, null!, null!, 0, 10)).Items.Select(m => m.UserPrincipalName));

        Assert.Equal(0, await online.SetMailboxTypeAsync(org.ItemId, "ben@acme.test", (int)ExchangeAccountType.SharedMailbox));
        Assert.Contains("\"Shared\"", host.Body("SetMailboxType"));
        Assert.Contains("acme.onmicrosoft.com", host.Body("SetMailboxType"));
        Assert.Equal(new[] { org.Ben }, (await online.GetExchangeOnlineAccountsAsync(org.ItemId, "10")).Select(a => a.AccountId));
        Assert.Equal(ExchangeOnlineController.ErrorInvalidData, await online.SetMailboxTypeAsync(org.ItemId, "ann@acme.test", (int)ExchangeAccountType.Contact));
    }

    [Fact]
    public async Task A_distribution_group_is_made_on_the_organization_s_domain_and_takes_a_mailbox()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var online = Portal(scope, org.CustomerId, "alpha").ExchangeOnline;

        await online.CreateDistributionGroupAsync(org.ItemId, new ExchangeOnlineCreateDistributionGroup { Name = "Team", Email = "team@acme.test", ManagedBy = new() { "ann@acme.test" } });
        await online.AddDistributionGroupMemberAsync(org.ItemId, "team@acme.test", "ben@acme.test");
        Assert.Contains("team@acme.test", host.Body("CreateDistributionGroup"));
        Assert.Contains("ben@acme.test", host.Body("UpdateDistributionGroupMembers"));

        await Assert.ThrowsAnyAsync<ArgumentException>(() => online.CreateDistributionGroupAsync(org.ItemId,
            new ExchangeOnlineCreateDistributionGroup { Name = "Outside", Email = "team@other.test" }));
        Assert.Single(host.Calls, c => c.Route == "CreateDistributionGroup");
    }

    [Fact]
    public async Task A_global_mailbox_rule_goes_on_a_mailbox_and_is_automatic_per_organization()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var org = Seed(db);
        int ruleId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var rule = new ExchangeMailboxRulesEntity { MailboxRuleName = "Move newsletters", MoveToFolder = "News", SubjectContainsWords = "newsletter" };
            context.ExchangeMailboxRules.Add(rule);
            context.SaveChanges();
            ruleId = rule.MailboxRuleID;
        }
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var online = Portal(scope, org.CustomerId, "alpha").ExchangeOnline;

        Assert.Equal(0, await online.AssociateExchangeOnlineMailboxRulesAsync(org.Ann, new[] { new ExchangeOnlineAssociateMailboxRuleModel { MailboxRuleId = ruleId, IsExchangeGlobalRule = true } }));
        Assert.Contains("Move newsletters", host.Body("CreateMailboxRule"));
        Assert.Contains("ann@acme.test", host.Body("CreateMailboxRule"));

        Assert.False(await online.GetIsMailboxRuleAutomaticAsync(org.ItemId, ruleId));
        await online.SetIsMailboxRuleAutomaticAsync(org.ItemId, ruleId, true);
        Assert.True(await online.GetIsMailboxRuleAutomaticAsync(org.ItemId, ruleId));
    }

    [Fact]
    public async Task An_administrator_s_transport_rule_template_is_imported_into_the_tenant_once()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var org = Seed(db);
        var template = new GlobalExchangeOnlineTransportRuleTemplate
        {
            Name = "Tag external mail", Enabled = true,
            Rule = new ExchangeOnlineTransportRule { ActionPrependSubjectPrefix = "[External]" },
        };
        int templateId;
        using (var admin = db.Scope(1))
            templateId = await Portal(admin, 1, "serveradmin", UserRole.Administrator).ExchangeOnline.AddGlobalTransportRuleTemplateAsync(template);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var online = Portal(scope, org.CustomerId, "alpha").ExchangeOnline;
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => online.AddGlobalTransportRuleTemplateAsync(template));

        Assert.Equal(new[] { templateId }, (await online.GetGlobalTransportRuleTemplatesForImportAsync(org.ItemId)).Select(t => t.Id));
        var result = (await online.ImportGlobalTransportRuleTemplatesAsync(org.ItemId, new[] { templateId })).Single();
        Assert.True(result.Success, result.Error);
        Assert.Contains("[External]", host.Body("CreateTransportRule"));
        var kept = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeTransportRule.Single();
        Assert.Equal((org.ItemId, Guid.Parse(RuleGuid), "Tag external mail", true), (kept.ItemID, kept.IdentityGuid, kept.Name, kept.IsO365 == true));
        Assert.Empty(await online.GetGlobalTransportRuleTemplatesForImportAsync(org.ItemId));
    }

    [Fact]
    public async Task Another_customer_can_not_reach_the_tenant_and_a_space_without_Exchange_Online_calls_nothing()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var org = Seed(db);
        using (var scope = db.Scope(org.OtherCustomerId, UserRole.User))
        {
            var online = ActivatorUtilities.CreateInstance<ExchangeOnlineController>(scope.ServiceProvider);
            Assert.Throws<UnauthorizedAccessException>(() => online.GetExchangeOnlineAccounts(org.ItemId, ""));
            Assert.Throws<UnauthorizedAccessException>(() => online.GetExchangeOnlineMailboxes(org.ItemId, "0", null!, null!, null!, 0, 10));
            Assert.Equal(ExchangeOnlineController.ErrorAccessDenied, online.SetMailboxType(org.ItemId, "ann@acme.test", (int)ExchangeAccountType.SharedMailbox));
            Assert.Throws<UnauthorizedAccessException>(() => online.SetForwardingAddress(org.ItemId, "ann@acme.test", true, null!, "x@elsewhere.test", false));
        }
        Assert.DoesNotContain(host.Calls, c => !c.Route.Contains('/'));

        using var db2 = new EsDatabase();
        var bare = Seed(db2, exchangeOnline: false);
        using var owner = db2.Scope(bare.CustomerId, UserRole.User);
        var service = ActivatorUtilities.CreateInstance<ExchangeOnlineController>(owner.ServiceProvider);
        Assert.Throws<InvalidOperationException>(() => service.SetMailboxType(bare.ItemId, "ann@acme.test", (int)ExchangeAccountType.SharedMailbox));
        Assert.Equal((int)ExchangeAccountType.User, owner.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.AccountID == bare.Ann).AccountType);
        Assert.DoesNotContain(host.Calls, c => !c.Route.Contains('/'));
    }
}
