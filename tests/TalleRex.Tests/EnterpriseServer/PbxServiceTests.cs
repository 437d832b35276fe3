using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Renvedor.PbxApi;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Voice;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The voice PBX pages of a customer's space, through Core.Server on loopback and its Renvedor provider, to a stand-in
/// of the Renvedor proxyapi.php (stubs/Renvedor.PbxApi) at the service's ServerUrl, on which the test makes extension 101 and DID 3902100.
/// </summary>
public class PbxServiceTests : IAsyncLifetime
{
    private const string Password = "pbx-s3cret";
    private WebApplication _core = null!;
    private WebApplication _pbx = null!;
    private string _coreUrl = null!, _pbxUrl = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        _pbx = Renvedor.PbxApi.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await _core.StartAsync();
        await _pbx.StartAsync();
        (_coreUrl, _pbxUrl) = (_core.Urls.First() + "/", _pbx.Urls.First());
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        await _pbx.DisposeAsync();
    }

    private PbxRows Pbx => _pbx.Services.GetRequiredService<PbxRows>();

    /// <summary>Makes a row of the tenant on the PBX through its own API, as its administrator does; gives its id.</summary>
    private async Task<int> AddOnPbx(string kind, string tenant, object columns)
    {
        using var http = new HttpClient();
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["jsondata"] = JsonSerializer.Serialize(columns) });
        var answer = await http.PostAsync($"{_pbxUrl}/proxyapi.php?key=admin&reqtype=MANAGEDB&object={kind}&action=add&tenant={tenant}", form);
        return int.Parse((await answer.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("newid").GetString()!);
    }

    /// <summary>The tenant ACME made through the page, with extension 101 and DID 3902100 made on the PBX.</summary>
    private async Task<(PbxTenantUi Tenant, int Extension)> Acme(VoicePbxController page, int space, int org)
    {
        var tenant = await page.AddPbxTenant(space, new PbxTenantEditUi { TenantCode = "ACME", TenantName = "Acme", ExtensionStart = 100, ExtensionEnd = 199, OrgItemId = org });
        var extension = await AddOnPbx("extension", "ACME", new { ex_number = "101", ex_name = "Reception", ex_tech = "SIP", ex_cidnum = "3902100" });
        await AddOnPbx("DID", "ACME", new { di_country = "39", di_area = "02", di_number = "100", di_comment = "" });
        return (tenant, extension);
    }

    /// <summary>Customers alpha (whose space has the PBX service and organization "Contoso" with user Ann) and bravo.</summary>
    private (int Alpha, int Bravo, int Space, int Org, int Ann) Seed(EsDatabase db, string apiKey = "key")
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
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "ApiKey", PropertyValue = apiKey });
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

        var (tenant, extension) = await Acme(page, space, org);

        Assert.Equal("ACME", Assert.Single(Pbx.Tenants.Values)["te_code"]);
        Assert.Equal(("ACME", "Contoso"), (Assert.Single(await page.GetPbxTenants(space)).TenantCode, (await page.GetPbxTenants(space))[0].OrgName));
        Assert.Equal("101", Assert.Single(await page.GetAvailableExtensionsForUser(space, org)).ExtensionNumber);

        await page.LinkUserExtension(space, ann, org, extension);

        Assert.Equal(("101", "Ann"), (Assert.Single(await page.GetLinkedExtensions(space, tenant.Id)).ExtensionNumber, (await page.GetLinkedExtensions(space, tenant.Id))[0].LinkedDisplayName));
        Assert.Equal("Reception", Assert.Single(await page.GetUserExtensions(space, ann)).ExtensionName);
        Assert.Empty(await page.GetAvailableExtensionsForUser(space, org));
        Assert.True(await page.IsOrgLinkedToPbxTenant(space, org));
    }

    [Fact]
    public async Task The_tenants_page_reads_its_tenants_quota_and_a_saved_tenant_returns_to_it()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, org, _) = Seed(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var tenants = context.Quotas.Single(q => q.QuotaName == "PBX.Tenants");
            context.Packages.Single(p => p.PackageID == space).OverrideQuotas = true;
            context.AddRange(new PackageResourcesEntity { PackageID = space, GroupID = tenants.GroupID },
                new PackageQuotasEntity { PackageID = space, QuotaID = tenants.QuotaID, QuotaValue = 5 });
            context.SaveChanges();
        }
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha, "alpha");
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var quotas = new PackageQuotasController(new PackageQuotasService(new PackageContextService(proxies, accessor), proxies, new Keys<PackageQuotasService>()), proxies, new AuthorizedUserProvider(accessor, proxies));

        await Acme(page, space, org);

        // The index page's add and import buttons go by PBX.Tenants (the page asked under a name with no database quota: 500).
        var quota = await quotas.GetQuota(space, QuotaUi.SpaceVoicePbxTenants);
        Assert.Equal((5, false), (quota.QuotaAllocatedValue, quota.QuotaExhausted));
        // The edit page's save returns to the tenants list, which answers at the index page's route.
        Assert.Equal("voice/pbx-tenants/index?packageId=" + space, UrlInfo.BuildUrl(Control.SpaceVoicePbxTenants_Index, packageId: space));
        Assert.Equal("Acme", Assert.Single(await page.GetPbxTenants(space)).TenantName);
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
            var (tenant, extension) = await Acme(page, space, org);
            await Assert.ThrowsAnyAsync<Exception>(() => page.AddPbxTenant(space, new PbxTenantEditUi { TenantCode = "ACME", TenantName = "Again", ExtensionStart = 200, ExtensionEnd = 299 }));

            var linked = await page.BulkLinkExtensions(space, tenant.Id, [new PbxExtensionLinkRequestUi { RenvedorExtensionId = extension, AccountId = ann }, new PbxExtensionLinkRequestUi { RenvedorExtensionId = extension, AccountId = ann }]);
            Assert.Equal(1, linked.SuccessCount);
            Assert.Equal(extension, Assert.Single(linked.Failures).RenvedorExtensionId);

            // The outbound number is the tenant's DID, but the DID routes nowhere.
            var wrong = Assert.Single(await page.GetMisconfiguredExtensions(space, tenant.Id));
            Assert.Equal(PbxMisconfigurationIssueType.DidNotRoutedHere, (PbxMisconfigurationIssueType)(int)Assert.Single(wrong.Issues).IssueType);
        }
    }

    [Fact]
    public async Task A_service_without_its_api_key_is_refused_by_the_pbx_and_keeps_no_tenant()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, org, _) = Seed(db, apiKey: "");
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha, "alpha");

        var ex = await Assert.ThrowsAnyAsync<Exception>(() => page.AddPbxTenant(space, new PbxTenantEditUi { TenantCode = "ACME", TenantName = "Acme", ExtensionStart = 100, ExtensionEnd = 199, OrgItemId = org }));

        Assert.Contains("returned false", ex.Message);
        Assert.Empty(Pbx.Tenants);
        Assert.Empty(await page.GetPbxTenants(space));
    }
}
