using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using PortalConnectors = TalleRex.Core.WebPortal.Server.Controllers.Connectors.ConnectorsController;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Connections of an organization to SaaS connectors, through the portal's Connectors controller, on a new SQLite
/// database; the Slack connector talks to a stand-in of Slack's Web API on the loopback.
/// </summary>
public class ConnectorsServiceTests
{
    private static PortalConnectors Page(IServiceScope scope)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request() };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return new PortalConnectors(proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    /// <summary>Customers alpha (organization Contoso, users Ann and Bob) and bravo.</summary>
    private static (int Alpha, int Bravo, int Org, int Ann) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.AddRange(alpha, bravo);
        context.SaveChanges();
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1 };
        context.Packages.Add(space);
        context.SaveChanges();
        var org = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "Contoso", CreatedDate = DateTime.UtcNow };
        context.ServiceItems.Add(org);
        context.SaveChanges();
        var ann = new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "ann", DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.test", CreatedDate = DateTime.UtcNow };
        var bob = new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "bob", DisplayName = "Bob", PrimaryEmailAddress = "bob@contoso.test", CreatedDate = DateTime.UtcNow };
        context.ExchangeAccounts.AddRange(ann, bob);
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID, org.ItemID, ann.AccountID);
    }

    /// <summary>Slack's Web API as the connector reads it: the workspace, its members, and who is billed.</summary>
    private sealed class SlackStandIn : IDisposable
    {
        private readonly HttpListener listener = new();
        public string BaseUrl { get; }

        public SlackStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/api";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            _ = Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                var method = context.Request.Url!.AbsolutePath.Split('/').Last();
                var body = context.Request.Headers["Authorization"] != "Bearer xoxp-test-token-0001"
                    ? """{"ok":false,"error":"invalid_auth"}"""
                    : method switch
                    {
                        "auth.test" => """{"ok":true,"team_id":"T1","team":"Contoso","user":"admin"}""",
                        "users.list" => """{"ok":true,"members":[{"id":"U1","profile":{"email":"ann@contoso.test","first_name":"Ann"}},{"id":"U2","profile":{"email":"carol@elsewhere.test"}},{"id":"B1","is_bot":true}],"response_metadata":{"next_cursor":""}}""",
                        "team.billing.info" => """{"ok":true,"plan":"free"}""",
                        "team.billableInfo" => """{"ok":true,"billable_info":{"U1":{"billing_active":true},"U2":{"billing_active":true}}}""",
                        _ => """{"ok":false,"error":"unknown_method"}""",
                    };
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }

    [Fact]
    public async Task A_slack_connection_is_configured_synced_and_lists_what_slack_holds()
    {
        using var slack = new SlackStandIn();
        using var db = new EsDatabase();
        db.Services.GetRequiredService<IConfiguration>()["Connectors:Slack:ApiBaseUrl"] = slack.BaseUrl;
        var s = Seed(db);
        using var scope = db.Scope(1);
        var page = Page(scope);

        Assert.Contains(await page.GetAvailableConnectorTypes(), t => t.ConnectorKey == "Slack" && t.Credentials.Any(c => c.Key == "token"));
        var id = await page.SaveConnection(new ConnectorConnectionUi
        {
            OrgItemId = s.Org, ConnectorKey = "Slack", DisplayName = "Contoso Slack", IsEnabled = true,
            Secret = new() { ["token"] = "xoxp-test-token-0001" }, Settings = new() { ["plan"] = "freePro" },
        });
        var connection = Assert.Single(await page.GetConnections(s.Org));
        Assert.Equal((id, true, true), (connection.Id, connection.SecretExists, await page.HasEnabledConnections(s.Org)));

        var sync = await page.SyncOrganization(s.Org);
        Assert.True(sync.Success, string.Join("\n", sync.Lines));
        var member = Assert.Single(await page.GetLicenses(s.Org), l => l.Sku == "MEMBER");
        Assert.Equal(2, member.Assigned);
        var seat = Assert.Single(await page.GetUserLicenses(s.Org, s.Ann));
        Assert.Equal(("ann@contoso.test", "Contoso Slack"), (seat.Email, seat.ConnectionName));
        Assert.Contains(await page.GetRecommendations(s.Org), r => r.Type == ConnectorRecommendationTypeUi.LicenseOnUnmatchedUser && r.UserEmail == "carol@elsewhere.test");

        // An edit that retypes no secret keeps the stored one.
        connection.DisplayName = "Slack";
        await page.SaveConnection(connection);
        Assert.True((await page.TestConnection(s.Org, id)).Success);
        await page.DeleteConnection(s.Org, id);
        Assert.Empty(await page.GetConnections(s.Org));
        Assert.Empty(await page.GetLicenses(s.Org));
    }

    [Fact]
    public async Task The_secret_is_stored_encrypted_a_bad_connection_is_refused_and_another_customer_is_kept_out()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        int id;
        using (var scope = db.Scope(s.Alpha, UserRole.User))
        {
            var page = Page(scope);
            id = await page.SaveConnection(new ConnectorConnectionUi { OrgItemId = s.Org, ConnectorKey = "Slack", DisplayName = "Slack", Secret = new() { ["token"] = "xoxp-secret-value" } });
            var stored = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ServiceItemProperties.Single(p => p.ItemID == s.Org);
            Assert.DoesNotContain("xoxp-secret-value", stored.PropertyValue);
            Assert.False(await page.HasEnabledConnections(s.Org));

            await Assert.ThrowsAnyAsync<Exception>(() => page.SaveConnection(new ConnectorConnectionUi { OrgItemId = s.Org, ConnectorKey = "NoSuchSaaS", DisplayName = "x" }));
            await Assert.ThrowsAnyAsync<Exception>(() => page.SaveConnection(new ConnectorConnectionUi { OrgItemId = s.Org, ConnectorKey = "Slack", DisplayName = " " }));

            await page.SaveConnection(new ConnectorConnectionUi { Id = id, OrgItemId = s.Org, ConnectorKey = "Slack", DisplayName = "Slack", ClearSecret = true });
            Assert.False(Assert.Single(await page.GetConnections(s.Org)).SecretExists);
            Assert.False((await page.TestConnection(s.Org, id)).Success);
        }
        using (var scope = db.Scope(s.Bravo, UserRole.User))
        {
            var page = Page(scope);
            await Assert.ThrowsAnyAsync<Exception>(() => page.GetConnections(s.Org));
            await Assert.ThrowsAnyAsync<Exception>(() => page.DeleteConnection(s.Org, id));
        }
    }

    [Fact]
    public async Task Offboarding_counts_the_user_s_seats_and_unassigned_seats_are_recommended()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using var scope = db.Scope(1);
        var page = Page(scope);
        var id = await page.SaveConnection(new ConnectorConnectionUi { OrgItemId = s.Org, ConnectorKey = "Slack", DisplayName = "Slack", IsEnabled = true });
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.ConnectorLicenses.Add(new ConnectorLicenseEntity { ConnectionId = id, Sku = "PRO", Name = "Pro", Total = 5, Assigned = 1, UnitCostMonthly = 8m, Currency = "USD" });
        context.ConnectorUserLicenses.Add(new ConnectorUserLicenseEntity { ConnectionId = id, ExternalUserId = "U1", Email = "ann@contoso.test", Sku = "PRO", CynedexAccountId = s.Ann });
        context.SaveChanges();

        var preview = await page.GetOffboardPreview(s.Org, s.Ann);
        Assert.Equal((1, 8m, false), (preview.TotalLicenseCount, preview.TotalMonthlyCostRecoverable, preview.AnyAccountDeletable));
        Assert.Contains("deactivated", Assert.Single(preview.Items).CannotDeleteReason);
        var unassigned = Assert.Single(await page.GetRecommendations(s.Org), r => r.Type == ConnectorRecommendationTypeUi.UnassignedSeats);
        Assert.Equal((4, 32m), (unassigned.Quantity, unassigned.MonthlyCostRecoverable));

        await page.SetSuspendOptOut(s.Org, s.Ann, true);
        Assert.True(await page.GetSuspendOptOut(s.Org, s.Ann));
    }
}
