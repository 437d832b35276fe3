using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The organization's Azure settings page through the portal server's AzureSettingsGeneralService, the Enterprise Server
/// and Core.Server's Microsoft Online provider on the stand-in of Microsoft's cloud (set up by
/// <see cref="MicrosoftCloudStandInTests"/>), the partner signed in by its refresh token.
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudAzureSettingsTests : IAsyncLifetime
{
    private const string Wcd = "de0853a1-ab20-47bd-990b-71ad5077ac7b", Intune = "0000000a-0000-0000-c000-000000000000";
    private readonly MicrosoftCloudStandInTests _m = new();

    public async Task InitializeAsync()
    {
        await _m.InitializeAsync();
        var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Application["refreshTokens"] = new JsonArray("partner-refresh");
        tenant.Data["partnerCenter/customers"] = JsonNode.Parse($$"""
            [ { "id": "{{_m._tenantId}}", "companyProfile": { "tenantId": "{{_m._tenantId}}", "companyName": "Acme" },
                "_profiles": [ { "id": "billing", "companyName": "Acme", "email": "ann@acme.test", "defaultAddress": { "country": "US", "city": "Seattle" } } ] } ]
            """);
        tenant.Data["applications"] = JsonNode.Parse($$"""
            [ { "id": "{{Guid.NewGuid()}}", "appId": "{{_m._appId}}", "displayName": "TalleRex", "requiredResourceAccess": [] },
              { "id": "{{Guid.NewGuid()}}", "appId": "{{Wcd}}", "displayName": "Windows Configuration Designer (WCD)" } ]
            """);
        tenant.Data["servicePrincipals"] = JsonNode.Parse($$"""[ { "id": "{{Guid.NewGuid()}}", "appId": "{{Intune}}", "displayName": "Microsoft Intune" } ]""");
        tenant.Data["policies/deviceRegistrationPolicy"] = JsonNode.Parse("""
            { "id": "deviceRegistrationPolicy", "userDeviceQuota": 50, "multiFactorAuthConfiguration": "notRequired",
              "azureADJoin": { "allowedToJoin": { "@odata.type": "#microsoft.graph.allDeviceRegistrationMembership" } },
              "azureADRegistration": { "allowedToRegister": { "@odata.type": "#microsoft.graph.allDeviceRegistrationMembership" } } }
            """);
        tenant.Save();
    }

    public Task DisposeAsync() => _m.DisposeAsync();

    [Fact]
    public async Task The_page_opens_connected_keeps_its_bulk_token_and_fixes_the_WCD_consent()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, packageId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha);

        var model = await page.BindAzureSettingsStep1(itemId, packageId, null!, UserRoleUi.Customer, alpha);
        model = await page.BindAzureSettingsStep2(itemId, packageId, model, UserRoleUi.Customer, alpha);
        Assert.True(model.IsApplicationExists);
        Assert.Equal(("Acme", "Seattle"), (model.ProfileInfo.CompanyName, model.ProfileInfo.Address.City));

        // The page's bulk token switched on: a new token given.
        model.IsOpening = false;
        model.AzureBulkToken = new AzureSettingsModelBulkTokenUi { UseExistingBulkToken = false, BulkToken = "1.AQ-bprt", BulkTokenExpirationDate = DateTime.UtcNow.AddDays(90), PackageUserUpn = "ann@acme.onmicrosoft.com" };
        model = await page.SaveAzureSettings(model, itemId, alpha, packageId, alpha, UserRoleUi.Customer, new Uri("https://portal.test/PasswordsListView"));
        // Saved again as the page sends it: the token kept ("use existing"), not sent.
        Assert.True(model.AzureBulkToken!.UseExistingBulkToken);
        await page.SaveAzureSettings(model, itemId, alpha, packageId, alpha, UserRoleUi.Customer, new Uri("https://portal.test/PasswordsListView"));

        var health = await page.RunBprtHealthChecksAsync(itemId);
        Assert.Equal(("Valid", false, 50), (health.TokenStatus, health.WcdAppConsented, health.DeviceJoinQuota));
        await page.RepairWcdAppConsentAsync(itemId);
        Assert.True((await page.RunBprtHealthChecksAsync(itemId)).WcdAppConsented);
    }

    [Fact]
    public async Task The_budget_saved_on_the_page_of_a_space_with_azure_subscriptions_reaches_the_customer_on_partner_center()
    {
        const string plan = "5b000000-0000-4000-8000-0000000000b2";
        var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Collection("partnerCenter/customers")[0]!["_subscriptions"] = JsonNode.Parse($$"""
            [ { "id": "{{plan}}", "offerId": "DZH318Z0BPS6:0001", "offerName": "Azure plan", "friendlyName": "Azure plan", "quantity": 1, "status": "active" } ]
            """);
        tenant.Save();
        using var db = new EsDatabase();
        var (alpha, itemId, packageId) = Seed(db, settings => settings.OrganizationAzureSettings = new() { AzurePlanId = plan, SubscriptionsIds = [plan], MosSubscriptionState = MosSubscriptionState.Active, Budget = 100 });
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = packageId, QuotaID = context.Quotas.Single(q => q.QuotaName == "Mos.EnableAzureSubscriptions").QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            context.Database.ExecuteSql($"INSERT INTO ExchangeOrganizationSettings (ItemID, SettingsName, Xml) VALUES ({itemId}, 'AzureCustomerSubscription', {$$"""{ "SubscriptionId": "{{plan}}", "OfferId": "DZH318Z0BPS6:0001" }"""})");
        }
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha);

        var model = await page.BindAzureSettingsStep1(itemId, packageId, null!, UserRoleUi.Customer, alpha);
        model = await page.BindAzureSettingsStep2(itemId, packageId, model, UserRoleUi.Customer, alpha);
        Assert.Equal(100, model.AzureBudget);
        (model.IsOpening, model.AzureBudget) = (false, 250);
        await page.SaveAzureSettings(model, itemId, alpha, packageId, alpha, UserRoleUi.Customer, new Uri("https://portal.test/PasswordsListView"));

        var customer = JsonNode.Parse(File.ReadAllText(_m._file))!["partnerCenter/customers"]![0]!;
        Assert.Equal(250m, (decimal?)customer["_usagebudget"]?["amount"]);
    }

    [Fact]
    public void The_page_s_model_is_not_refused_for_the_new_tenant_form_that_it_carries_unfilled()
    {
        using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
        var context = new ActionContext(new DefaultHttpContext { RequestServices = factory.Services }, new RouteData(), new ActionDescriptor());

        factory.Services.GetRequiredService<IObjectModelValidator>().Validate(context, null, "", new AzureSettingsModel());

        Assert.True(context.ModelState.IsValid, string.Join(", ", context.ModelState.Keys));
    }

    /// <summary>The organization of <see cref="MicrosoftCloudStandInTests"/>, its service signed in to Partner Center as the partner, its settings naming the tenant application.</summary>
    private (int Alpha, int ItemId, int PackageId) Seed(EsDatabase db, Action<OrganizationO365Settings>? change = null)
    {
        var (alpha, itemId) = _m.Seed(db);
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var service = context.Services.Single(s => s.ServiceName == "Microsoft 365").ServiceID;
        foreach (var (name, value) in new[] { ("CSPartnerId", _m._tenantId), ("ApiAuthRefreshToken", "partner-refresh"),
                     ("TalleRexApplicationClientId", _m._appId), ("TalleRexApplicationClientSecret", "app-secret") })
            context.Add(new ServicePropertiesEntity { ServiceID = service, PropertyName = name, PropertyValue = value });
        context.SaveChanges();
        var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(admin.ServiceProvider);
        var settings = orgs.GetOrganizationO365Settings(itemId);
        settings.TenantApplicationClientId = _m._appId;
        change?.Invoke(settings);
        orgs.UpdateOrganizationO365Settings(itemId, settings);
        return (alpha, itemId, context.ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value);
    }

    private static AzureSettingsGeneralService Page(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var (authorized, peers) = SignedIn(proxies, Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
        var cache = new TalleRex.Base.Common.CacheService(new MemoryCache(new MemoryCacheOptions()));
        var packages = new PackageContextService(proxies, accessor);
        return new AzureSettingsGeneralService(proxies, cache, packages, new PackageQuotasService(packages, proxies, null!),
            new CustomerAgreementService(proxies, cache), authorized, peers, NullLogger<AzureSettingsGeneralService>.Instance);
    }
}
