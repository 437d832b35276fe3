using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Tasks;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The bot's services: the MCP server policy, the bot's flags and history on an organization user's page, and the rules
/// under them (servers inherited from the owners, another customer's servers and users, tokens for linked users).
/// </summary>
public class BotServiceTests
{
    private sealed record Org(int Alpha, int Bravo, int ItemId, int Ann, int BravoItemId);

    /// <summary>Customers alpha (organization "acme" with ann, linked to alpha's peer) and bravo (organization "bco" with bob).</summary>
    private static Org Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1, LoginStatusID = 0 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        var peer = new UsersEntity { OwnerID = alpha.UserID, Username = "alpha-ann", RoleID = (int)UserRole.User, StatusID = 1, LoginStatusID = 0, IsPeer = true };
        var spaceA = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1 };
        var spaceB = new PackagesEntity { UserID = bravo.UserID, PackageName = "Bravo", StatusID = 1 };
        context.AddRange(peer, spaceA, spaceB);
        context.SaveChanges();
        var itemA = new ServiceItemsEntity { PackageID = spaceA.PackageID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
        var itemB = new ServiceItemsEntity { PackageID = spaceB.PackageID, ItemName = "Bco", CreatedDate = DateTime.UtcNow };
        context.AddRange(itemA, itemB);
        context.SaveChanges();
        context.AddRange(new ExchangeOrganizationsEntity { ItemID = itemA.ItemID, OrganizationID = "acme" },
            new ExchangeOrganizationsEntity { ItemID = itemB.ItemID, OrganizationID = "bco" });
        var ann = new ExchangeAccountsEntity
        {
            ItemID = itemA.ItemID, AccountType = 7, AccountName = "ann", SamAccountName = "ann", DisplayName = "Ann Lee",
            PrimaryEmailAddress = "ann@acme.test", UserPrincipalName = "ann@acme.test", AzureObjectId = "aad-ann", PeerId = peer.UserID,
        };
        context.AddRange(ann, new ExchangeAccountsEntity
        {
            ItemID = itemB.ItemID, AccountType = 7, AccountName = "bob", SamAccountName = "bob", DisplayName = "Bob Ray",
            PrimaryEmailAddress = "bob@bco.test", UserPrincipalName = "bob@bco.test", AzureObjectId = "aad-bob",
        });
        context.SaveChanges();
        return new Org(alpha.UserID, bravo.UserID, itemA.ItemID, ann.AccountID, itemB.ItemID);
    }

    /// <summary>The portal's es clients of the scope, as the portal server's pages get them (esBotService among them).</summary>
    private static (IProxyProvider Proxies, AuthorizedUserProvider User) Portal(IServiceScope scope, int userId, string name, UserRole role)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = role }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    /// <summary>A plain HTTP stand-in on a free loopback port: answers each request by its method and path, and records them.</summary>
    private sealed class Host : IDisposable
    {
        private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

        public List<(string Method, string Path, string Head, string Body)> Calls { get; } = new();

        public string Url { get; }

        public Host(Func<string, string, string> answer)
        {
            _listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}";
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await _listener.AcceptTcpClientAsync(); }
                    catch (Exception) { return; }
                    using (client)
                    {
                        var stream = client.GetStream();
                        var data = new List<byte>();
                        var buffer = new byte[8192];
                        int end;
                        while ((end = Encoding.ASCII.GetString(data.ToArray()).IndexOf("\r\n\r\n", StringComparison.Ordinal)) < 0)
                            data.AddRange(buffer.Take(await stream.ReadAsync(buffer)));
                        var head = Encoding.ASCII.GetString(data.ToArray(), 0, end);
                        var length = head.Split("\r\n").Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            .Select(l => int.Parse(l[15..].Trim())).FirstOrDefault();
                        while (data.Count < end + 4 + length)
                            data.AddRange(buffer.Take(await stream.ReadAsync(buffer)));
                        var body = Encoding.UTF8.GetString(data.ToArray(), end + 4, length);
                        var line = head.Split("\r\n")[0].Split(' ');
                        lock (Calls) Calls.Add((line[0], line[1], head, body));
                        var bytes = Encoding.UTF8.GetBytes(answer(line[0], line[1]) ?? "null");
                        await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n"));
                        await stream.WriteAsync(bytes);
                    }
                }
            });
        }

        public void Dispose() => _listener.Stop();
    }

    private static void SetSetting(EsDatabase db, int userId, string group, string name, string value)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.UserSettings.Add(new UserSettingsEntity { UserID = userId, SettingsName = group, PropertyName = name, PropertyValue = value });
        context.SaveChanges();
    }

    /// <summary>The policy page's server controller (TalleRexPoliciesController) is out of the build, so its es client is called as it calls it.</summary>
    [Fact]
    public async Task The_mcp_server_policy_is_saved_through_the_es_client_and_its_key_is_kept_back()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.Alpha, UserRole.User);
        var (proxies, _) = Portal(scope, org.Alpha, "alpha", UserRole.User);

        var saved = await proxies.Bot.SaveMcpServerPolicyOptionsAsync(org.Alpha, new McpServerPolicyOptions
        {
            Enabled = true,
            Servers = [new McpServerPolicyItem { Name = "Tickets", Endpoint = "https://mcp.acme.test/", UseExistingServiceApiKey = false, ServiceApiKey = " k-1 ", Agents = ["triage"] }],
        });
        var server = Assert.Single(saved.Servers);
        Assert.True(saved.Enabled);
        Assert.Equal(("Tickets", null, true), (server.Name, server.ServiceApiKey, server.UseExistingServiceApiKey));

        server.Name = "Tickets 2";
        await proxies.Bot.SaveMcpServerPolicyOptionsAsync(org.Alpha, saved);
        var options = await proxies.Bot.GetMcpServerPolicyOptionsWithSecretsAsync(org.Alpha);
        var kept = Assert.Single(options.Servers);
        Assert.Equal(("Tickets 2", "k-1", "triage"), (kept.Name, kept.ServiceApiKey, string.Join(",", kept.Agents)));
    }

    [Fact]
    public async Task A_bot_admin_flag_set_on_the_user_page_reads_back_and_the_bot_shows_not_installed_without_a_tenant()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.Alpha, UserRole.User);
        var (proxies, user) = Portal(scope, org.Alpha, "alpha", UserRole.User);
        var page = new BotSettingsController(proxies, user);

        await page.UpdateBotUserAdminRole(org.ItemId, org.Ann, true, true);
        var settings = await page.GetBotSettings(org.ItemId, org.Ann);

        Assert.Equal((true, true, false), (settings.IsBotAdminEnabled, settings.IsBotDebugEnabled, settings.IsInstalled));
    }

    [Fact]
    public async Task The_bot_history_page_reads_the_history_api_of_the_bot_policy_and_pages_it()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var history = new Host((_, _) => "[{\"id\":1,\"aadObjectId\":\"aad-ann\",\"userMessage\":\"reset my password\",\"botMessage\":\"done\",\"dateTime\":\"2026-01-01T10:00:00\"},"
            + "{\"id\":2,\"aadObjectId\":\"aad-ann\",\"userMessage\":\"printer jam\",\"botMessage\":\"ticket 5\",\"dateTime\":\"2026-01-02T10:00:00\"},"
            + "{\"id\":3,\"aadObjectId\":\"aad-ann\",\"userMessage\":\"password expired\",\"botMessage\":\"reset\",\"dateTime\":\"2026-01-03T10:00:00\"}]");
        SetSetting(db, org.Alpha, UserSettings.BOT_POLICY, UserSettings.BOT_POLICY_GET_HISTORY_API_ENDPOINT, history.Url + "/history");
        SetSetting(db, org.Alpha, UserSettings.BOT_POLICY, UserSettings.BOT_POLICY_GET_HISTORY_API_KEY, "key-1");

        using var scope = db.Scope(org.Alpha, UserRole.User);
        var (proxies, user) = Portal(scope, org.Alpha, "alpha", UserRole.User);
        var page = new BotSettingsController(proxies, user);
        var filter = new BotHistoryTablePagedFilter { OrgItemId = org.ItemId, AccountId = org.Ann, PageIndex = 0, PageSize = 2, StartDate = new DateTime(2025, 1, 1), EndDate = new DateTime(2027, 1, 1) };
        var first = await page.GetBotHistoryPaged(filter);
        filter.SearchQuery = "password";
        var found = await page.GetBotHistoryPaged(filter);

        Assert.Equal((3, "3,2"), (first.Total, string.Join(",", first.Data.Select(r => r.Id))));
        Assert.Equal((2, "3,1"), (found.Total, string.Join(",", found.Data.Select(r => r.Id))));
        Assert.All(history.Calls, c => Assert.Contains("aadObjectId=aad-ann", c.Path));
        Assert.All(history.Calls, c => Assert.Contains("x-api-key: key-1", c.Head));
    }

    [Fact]
    public async Task The_bot_moves_a_ticket_to_a_status_of_its_board_by_name_and_notes_it_on_connectwise()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var cw = new Host((method, path) => path switch
        {
            _ when path.StartsWith("/apis/service/tickets/5/notes") => "{\"id\":70}",
            _ when path.StartsWith("/apis/service/tickets/5") => "{\"id\":5,\"summary\":\"Printer\",\"board\":{\"id\":2,\"name\":\"Help\"}}",
            _ when path.StartsWith("/apis/service/boards/2/statuses") => "[{\"id\":10,\"name\":\"New\"},{\"id\":11,\"name\":\"Waiting\"}]",
            _ => "null",
        });
        SetSetting(db, 1, UserSettings.CONNECT_WISE_POLICY, UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True");
        SetSetting(db, 1, UserSettings.CONNECT_WISE_POLICY, UserSettings.CONNECT_WISE_POLICY_API_URL, cw.Url + "/apis/");

        using var scope = db.Scope(1);
        var (proxies, _) = Portal(scope, 1, "serveradmin", UserRole.Administrator);
        await proxies.Bot.UpdateTicketStatusAsync(5, "waiting");
        await proxies.Bot.AddTicketInternalNoteAsync(5, "Asked the user to restart.");
        await Assert.ThrowsAsync<ArgumentException>(() => proxies.Bot.UpdateTicketStatusAsync(5, "Closed"));

        var patch = Assert.Single(cw.Calls, c => c.Method == "PATCH");
        Assert.Equal("/apis/service/tickets/5", patch.Path);
        Assert.Contains("\"path\":\"status\",\"value\":{\"id\":11}", patch.Body);
        var note = Assert.Single(cw.Calls, c => c.Method == "POST");
        Assert.Contains("\"internalAnalysisFlag\":true", note.Body);
    }

    [Fact]
    public async Task Servers_of_the_owners_reach_the_customer_who_may_switch_one_off_and_add_its_own()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        int shared;
        using (var admin = db.Scope(1))
            shared = (await admin.ServiceProvider.GetRequiredService<IMcpServersController>()
                .AddMcpServer(1, new McpServerPolicyItem { Name = "Docs", Endpoint = "https://docs.test/mcp", ServiceApiKey = "admin-key" })).Id;

        using var scope = db.Scope(org.Alpha, UserRole.User);
        var mcp = scope.ServiceProvider.GetRequiredService<IMcpServersController>();
        var seen = Assert.Single(await mcp.GetOrganizationMcpServers(org.Alpha));
        Assert.Equal((shared, null, true), (seen.Id, seen.ServiceApiKey, seen.UseExistingServiceApiKey));
        Assert.Equal("admin-key", Assert.Single(await mcp.GetEffectiveMcpServers(org.Alpha)).ServiceApiKey);

        seen.Enabled = false;
        await mcp.SaveOrganizationMcpServers(org.Alpha, [seen, new McpServerPolicyItem { Name = "Mine", Endpoint = "http://mine.test", ServiceApiKey = "own" }]);

        var effective = Assert.Single(await mcp.GetEffectiveMcpServers(org.Alpha));
        Assert.Equal(("Mine", "own"), (effective.Name, effective.ServiceApiKey));
        Assert.Equal(2, (await mcp.GetOrganizationMcpServers(org.Alpha)).Count);
    }

    [Fact]
    public async Task Another_customer_s_servers_and_users_are_refused_and_a_server_needs_a_web_address()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.Alpha, UserRole.User);
        var mcp = scope.ServiceProvider.GetRequiredService<IMcpServersController>();
        var bot = scope.ServiceProvider.GetRequiredService<IBotController>();

        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => mcp.GetMcpServers(org.Bravo));
        await Assert.ThrowsAsync<ArgumentException>(() => mcp.AddMcpServer(org.Alpha, new McpServerPolicyItem { Name = "Files", Endpoint = "ftp://files.test" }));
        await Assert.ThrowsAsync<ArgumentException>(() => mcp.AddMcpServer(org.Alpha, new McpServerPolicyItem { Name = " ", Endpoint = "https://files.test" }));
        Assert.Equal("ann@acme.test", bot.LookupEmailFromAccountName("ann"));
        Assert.Null(bot.LookupEmailFromAccountName("bob"));
        Assert.Empty(await bot.GetUserByEmail("bob@bco.test"));
        Assert.Equal("acme", Assert.Single(await bot.GetUserByEmail("ann@acme.test"))["OrganizationId"]);
        Assert.Throws<UnauthorizedAccessException>(() => bot.LookupEmailFromAccountNameByOrg(org.BravoItemId, "bob"));

        using var admin = db.Scope(1);
        Assert.Equal("bob@bco.test", admin.ServiceProvider.GetRequiredService<IBotController>().LookupEmailFromAccountName("bob"));
    }

    [Fact]
    public void A_linked_user_gets_a_token_only_while_the_jwt_policy_is_on()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using (var scope = db.Scope(org.Alpha, UserRole.User))
            Assert.False(scope.ServiceProvider.GetRequiredService<IBotController>().IssueJwtTokenForLinkedPeerUser(org.Ann).Success);

        SetSetting(db, 1, UserSettings.JWT_AUTH_POLICY, UserSettings.JWT_AUTH_POLICY_ENABLED, "True");
        SetSetting(db, 1, UserSettings.JWT_AUTH_POLICY, UserSettings.JWT_AUTH_POLICY_SECRET_KEY, "a-secret-key-of-enough-length-for-hs256");
        using (var scope = db.Scope(org.Alpha, UserRole.User))
        {
            var token = scope.ServiceProvider.GetRequiredService<IBotController>().IssueJwtTokenForLinkedPeerUser(org.Ann);
            Assert.True(token.Success, token.ErrorMessage);
            Assert.Equal(3, token.AccessToken!.Split('.').Length);
            Assert.False(string.IsNullOrEmpty(token.RefreshToken));
        }
    }

    [Fact]
    public async Task The_bot_s_es_client_resolves_from_the_scope_and_asks_the_devices_of_a_ticket_s_contact_for_diagnostics_once()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var cw = new Host((_, path) => path.StartsWith("/apis/service/tickets/5")
            ? "{\"id\":5,\"summary\":\"Outlook keeps crashing\",\"contactEmailAddress\":\"Ann@Acme.test\"}" : "null");
        SetSetting(db, 1, UserSettings.CONNECT_WISE_POLICY, UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True");
        SetSetting(db, 1, UserSettings.CONNECT_WISE_POLICY, UserSettings.CONNECT_WISE_POLICY_API_URL, cw.Url + "/apis/");
        int annPc, bobPc;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            DeviceEntity Device(string name, int itemId) => new()
            {
                Guid = Guid.NewGuid(), Name = name, ItemID = itemId, FriendlyName = "", ApiKey = "", Settings = "", IoTName = "",
                ExclusionReason = "", AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", LastHeartbeat = DateTime.UtcNow,
            };
            var ann = Device("ANN-PC", org.ItemId);
            // Another customer's device that names the same address: out of alpha's reach.
            var other = Device("BOB-PC", org.BravoItemId);
            other.PrimaryUserPrincipalName = "ann@acme.test";
            context.Device.AddRange(ann, other);
            context.SaveChanges();
            context.DeviceUsers.Add(new DeviceUsersEntity { Guid = Guid.NewGuid(), Name = "ann", AccountID = org.Ann, DeviceId = ann.ID, AntivirusStatus = "", LastHeartbeat = DateTime.UtcNow });
            context.SaveChanges();
            (annPc, bobPc) = (ann.ID, other.ID);
        }

        using var scope = db.Scope(org.Alpha, UserRole.User);
        var bot = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider).Bot;
        Assert.NotNull(bot);
        await bot.RequestTicketDeviceDiagnosticsAsync(5, (TicketDiagnosticsLevel)1, "tech@msp.test");
        await bot.RequestTicketDeviceDiagnosticsAsync(5, (TicketDiagnosticsLevel)1, "tech@msp.test");

        var store = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var bundle = Assert.Single(store.DeviceDiagnosticBundles.ToList());
        Assert.Equal((annPc, 5, (byte)DiagnosticCollectionProfile.Triage, "Outlook keeps crashing", "tech@msp.test"),
            (bundle.DeviceId, bundle.TicketId!.Value, bundle.Profile, bundle.Complaint, bundle.RequestedByEmail));
        Assert.NotEqual(0, store.Device.Single(d => d.ID == annPc).HeartbeatCommandFlag);
        Assert.Equal(0, store.Device.Single(d => d.ID == bobPc).HeartbeatCommandFlag);
    }
}
