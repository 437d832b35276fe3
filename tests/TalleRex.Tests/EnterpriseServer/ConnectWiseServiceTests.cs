using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.TicketBoardRouting;
using PortalRouting = TalleRex.Core.WebPortal.Server.Controllers.Settings.ConnectwiseTicketBoardRoutingController;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>ConnectWise: the integration switch and the ticket board routing rules, on a new SQLite database.</summary>
public class ConnectWiseServiceTests
{
    private static PortalRouting RoutingPage(IServiceScope scope)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request() };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return new PortalRouting(proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    [Fact]
    public async Task A_routing_rule_saved_from_its_page_reads_back_updates_and_deletes()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var page = RoutingPage(scope);
        await page.AddRule(1, new RoutingRuleUi { Request = "Password reset", SourceBoardIds = [3, 4], DestinationBoardId = 7, CompanyIdentifier = "Acme", Validation = "Is it a reset?" });

        var rule = Assert.Single((await page.GetBoardRoutingSettings(1)).RoutingRules);
        Assert.Equal(("Password reset", "3,4", (int?)7, "Acme"), (rule.Request, string.Join(",", rule.SourceBoardIds), rule.DestinationBoardId, rule.CompanyIdentifier));

        rule.DestinationBoardId = 0;
        rule.SendToSocProcessor = true;
        await page.UpdateRule(1, rule);
        var updated = Assert.Single((await page.GetBoardRoutingSettings(1)).RoutingRules);
        Assert.Null(updated.DestinationBoardId);
        Assert.True(updated.SendToSocProcessor);

        await page.DeleteRule(1, rule.Id);
        Assert.Empty((await page.GetBoardRoutingSettings(1)).RoutingRules);
    }

    [Fact]
    public async Task A_rule_needs_a_request_and_a_destination_and_another_customer_s_rules_are_refused()
    {
        using var db = new EsDatabase();
        int a, b;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var ua = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var ub = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Users.AddRange(ua, ub);
            context.SaveChanges();
            (a, b) = (ua.UserID, ub.UserID);
        }
        using var scope = db.Scope(a, UserRole.User);
        var routing = scope.ServiceProvider.GetRequiredService<IConnectwiseTicketBoardRoutingController>();
        await Assert.ThrowsAsync<ArgumentException>(() => routing.AddRule(a, new RoutingRule { Request = "", DestinationBoardId = 2 }));
        await Assert.ThrowsAsync<ArgumentException>(() => routing.AddRule(a, new RoutingRule { Request = "Spam" }));
        await Assert.ThrowsAsync<ArgumentException>(() => routing.AddRule(a, new RoutingRule { Request = "Spam", SourceBoardIds = [2], DestinationBoardId = 2 }));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => routing.GetBoardRoutingSettings(b));
    }

    [Fact]
    public void The_integration_is_off_until_enabled_with_an_api_address()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var policy = scope.ServiceProvider.GetRequiredService<IConnectWisePolicy>();
        Assert.False(policy.IsConnectWiseIntegrationEnabled());

        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        void Set(string name, string value) => context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.CONNECT_WISE_POLICY, PropertyName = name, PropertyValue = value });
        Set(UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True");
        context.SaveChanges();
        Assert.False(policy.IsConnectWiseIntegrationEnabled());
        Set(UserSettings.CONNECT_WISE_POLICY_API_URL, "http://localhost:5199/v4_6_release/apis/3.0/");
        context.SaveChanges();
        Assert.True(policy.IsConnectWiseIntegrationEnabled());
    }

    [Fact]
    public void The_WebDAV_ticket_buckets_are_read_as_the_system_settings_page_stores_them()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.SystemSettings.Add(new SystemSettingsEntity { SettingsName = "WebdavPortalSettings", PropertyName = "WebdavCwBucketOpen", PropertyValue = "In Progress|Escalated" });
        context.SaveChanges();

        var taxonomy = scope.ServiceProvider.GetRequiredService<IConnectWiseController>().GetCustomerTicketTaxonomy();
        Assert.Equal(["In Progress", "Escalated"], taxonomy.InProgressStatuses);
    }
}
