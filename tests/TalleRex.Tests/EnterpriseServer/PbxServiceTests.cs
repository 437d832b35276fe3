using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Voice;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The voice PBX pages of a customer's space, through Core.Server on loopback and its Renvedor provider, to a stand-in
/// of the Renvedor proxyapi.php that keeps tenants in memory and gives each tenant extension 101 and DID 3902100.
/// </summary>
public class PbxServiceTests : IAsyncLifetime
{
    private const string Password = "pbx-s3cret";
    private WebApplication _core = null!;
    private HttpListener _pbx = null!;
    private string _coreUrl = null!, _pbxUrl = null!;
    private readonly Dictionary<int, Dictionary<string, string>> _tenants = new();

    private static string FreeUrl()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        return url;
    }

    public async Task InitializeAsync()
    {
        _coreUrl = FreeUrl();
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", _coreUrl, "--Security:Password=" + Password]);
        await _core.StartAsync();
        _pbxUrl = FreeUrl();
        _pbx = new HttpListener();
        _pbx.Prefixes.Add(_pbxUrl);
        _pbx.Start();
        _ = Task.Run(ServePbx);
    }

    public async Task DisposeAsync()
    {
        _pbx.Close();
        await _core.DisposeAsync();
    }

    private async Task ServePbx()
    {
        while (_pbx.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _pbx.GetContextAsync(); } catch { return; }
            var q = ctx.Request.QueryString;
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream)) body = await reader.ReadToEndAsync();
            var form = body.StartsWith("jsondata=")
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(WebUtility.UrlDecode(body["jsondata=".Length..]))! : new();
            object answer;
            lock (_tenants)
                answer = (q["reqtype"], q["object"]?.ToUpperInvariant(), q["action"]?.ToLowerInvariant()) switch
                {
                    ("MANAGEDB", "TENANT", "add") => Add(form),
                    ("MANAGEDB", "TENANT", "update") => Update(int.Parse(q["objectid"]!), form),
                    ("MANAGEDB", "TENANT", "get") => _tenants[int.Parse(q["objectid"]!)],
                    ("MANAGEDB", "TENANT", "list") => _tenants.Values.ToArray(),
                    ("MANAGEDB", "TENANT", "delete") => _tenants.Remove(int.Parse(q["objectid"]!)),
                    ("MANAGEDB", "EXTENSION", "list") => new[] { new { ex_id = "7", ex_number = "101", ex_name = "Reception", ex_tech = "SIP", ex_cidnum = "3902100" } },
                    ("MANAGEDB", "DID", "list") => new[] { new { di_id = "5", di_country = "39", di_area = "02", di_number = "100", di_comment = "" } },
                    ("MANAGEDB", "DESTINATION", _) => Array.Empty<object>(),
                    _ => new { error = 1 },
                };
            var bytes = JsonSerializer.SerializeToUtf8Bytes(answer);
            ctx.Response.ContentType = "application/json";
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    private object Add(Dictionary<string, string> form)
    {
        var id = _tenants.Count + 11;
        _tenants[id] = new Dictionary<string, string>(form) { ["te_id"] = id.ToString() };
        return new { newid = id };
    }

    private object Update(int id, Dictionary<string, string> form)
    {
        foreach (var (k, v) in form)
            _tenants[id][k] = v;
        return new { error = 0 };
    }

    /// <summary>Customers alpha (whose space has the PBX service and organization "Contoso" with user Ann) and bravo.</summary>
    private (int Alpha, int Bravo, int Space, int Org, int Ann) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "voice01", ServerUrl = _coreUrl, Password = Password };
        context.AddRange(alpha, bravo, server);
        context.SaveChanges();
        var provider = context.Providers.Single(p => p.ProviderName == "RenvedorPBX");
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "PBX" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1 };
        context.AddRange(service, space);
        context.SaveChanges();
        context.ServiceProperties.AddRange(
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "ServerUrl", PropertyValue = _pbxUrl },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "ApiKey", PropertyValue = "key" });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        var org = new ServiceItemsEntity { PackageID = space.PackageID, ServiceID = service.ServiceID, ItemName = "Contoso", CreatedDate = DateTime.UtcNow };
        context.ServiceItems.Add(org);
        context.SaveChanges();
        context.ExchangeOrganizations.Add(new ExchangeOrganizationsEntity { ItemID = org.ItemID, OrganizationID = "contoso" });
        var ann = new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "ann", DisplayName = "Ann", UserPrincipalName = "ann@contoso.test", CreatedDate = DateTime.UtcNow };
        context.ExchangeAccounts.Add(ann);
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID, space.PackageID, org.ItemID, ann.AccountID);
    }

    private static VoicePbxController Page(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return new VoicePbxController(proxies, new AuthorizedUserProvider(accessor, proxies), null!);
    }

    [Fact]
    public async Task A_tenant_is_made_on_the_pbx_and_its_extension_is_listed_and_linked_to_a_user()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, org, ann) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha, "alpha");

        var tenant = await page.AddPbxTenant(space, new PbxTenantEditUi { TenantCode = "ACME", TenantName = "Acme", ExtensionStart = 100, ExtensionEnd = 199, OrgItemId = org });

        Assert.Equal("ACME", Assert.Single(_tenants.Values)["te_code"]);
        Assert.Equal(("ACME", "Contoso"), (Assert.Single(await page.GetPbxTenants(space)).TenantCode, (await page.GetPbxTenants(space))[0].OrgName));
        Assert.Equal("101", Assert.Single(await page.GetAvailableExtensionsForUser(space, org)).ExtensionNumber);

        await page.LinkUserExtension(space, ann, org, 7);

        Assert.Equal(("101", "Ann"), (Assert.Single(await page.GetLinkedExtensions(space, tenant.Id)).ExtensionNumber, (await page.GetLinkedExtensions(space, tenant.Id))[0].LinkedDisplayName));
        Assert.Equal("Reception", Assert.Single(await page.GetUserExtensions(space, ann)).ExtensionName);
        Assert.Empty(await page.GetAvailableExtensionsForUser(space, org));
        Assert.True(await page.IsOrgLinkedToPbxTenant(space, org));
    }

    [Fact]
    public async Task Another_customer_a_taken_code_and_a_linked_extension_are_refused_and_a_wrong_caller_id_is_found()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, space, org, ann) = Seed(db);
        using (var scope = db.Scope(bravo, UserRole.User))
            await Assert.ThrowsAnyAsync<Exception>(() => Page(scope, bravo, "bravo").GetPbxTenants(space));
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var page = Page(scope, alpha, "alpha");
            var tenant = await page.AddPbxTenant(space, new PbxTenantEditUi { TenantCode = "ACME", TenantName = "Acme", ExtensionStart = 100, ExtensionEnd = 199, OrgItemId = org });
            await Assert.ThrowsAnyAsync<Exception>(() => page.AddPbxTenant(space, new PbxTenantEditUi { TenantCode = "ACME", TenantName = "Again", ExtensionStart = 200, ExtensionEnd = 299 }));

            var linked = await page.BulkLinkExtensions(space, tenant.Id, [new PbxExtensionLinkRequestUi { RenvedorExtensionId = 7, AccountId = ann }, new PbxExtensionLinkRequestUi { RenvedorExtensionId = 7, AccountId = ann }]);
            Assert.Equal(1, linked.SuccessCount);
            Assert.Equal(7, Assert.Single(linked.Failures).RenvedorExtensionId);

            // The outbound number is the tenant's DID, but the DID routes nowhere.
            var wrong = Assert.Single(await page.GetMisconfiguredExtensions(space, tenant.Id));
            Assert.Equal(PbxMisconfigurationIssueType.DidNotRoutedHere, (PbxMisconfigurationIssueType)(int)Assert.Single(wrong.Issues).IssueType);
        }
    }
}
