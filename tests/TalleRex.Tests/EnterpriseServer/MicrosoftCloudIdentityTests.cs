using Microsoft.EntityFrameworkCore;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Entra authentication methods, consents, Teams apps and Verified ID from the es* client through the Enterprise Server
/// and Core.Server's Microsoft Online provider to the stand-in of Microsoft's cloud (set up by MicrosoftCloudStandInTests).
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudIdentityTests : IAsyncLifetime
{
    private const string Wcd = "de0853a1-ab20-47bd-990b-71ad5077ac7b", Intune = "0000000a-0000-0000-c000-000000000000";
    private const string Ann = "ann@acme.onmicrosoft.com";
    private readonly MicrosoftCloudStandInTests _m = new();

    public Task InitializeAsync() => _m.InitializeAsync();
    public Task DisposeAsync() => _m.DisposeAsync();

    /// <summary>Adds objects to the stand-in's tenant, as its file would hold them.</summary>
    private void Add(string collection, string json)
    {
        var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Locked(() => { tenant.Collection(collection).Add(JsonNode.Parse(json)); return 0; });
    }

    private static void Setting(IServiceScope scope, int userId, string group, params (string Name, string Value)[] values)
    {
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.UserSettings.AddRange(values.Select(v => new UserSettingsEntity { UserID = userId, SettingsName = group, PropertyName = v.Name, PropertyValue = v.Value }));
        context.SaveChanges();
    }

    [Fact]
    public async Task A_user_s_email_and_phone_methods_are_added_listed_switched_and_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        var email = await online.CreateEmailAuthMethodAsync(itemId, Ann, "ann@home.test");
        var phone = await online.CreatePhoneAuthMethodAsync(itemId, Ann, "+1 2065550100", AuthPhoneType.Mobile);
        await online.PhoneAuthMethodEnableSmsSignInAsync(itemId, Ann, phone.Id);
        var methods = await online.GetUserAuthMethodsAsync(itemId, Ann);
        Assert.Contains("ann@home.test", methods.Single(m => m.AuthMethodType == AuthMethodType.Email).SerializedObject);
        Assert.Contains("2065550100", methods.Single(m => m.AuthMethodType == AuthMethodType.Phone).SerializedObject);
        Assert.Equal("ready", (string?)_m.Tenant()["users"]!.AsArray().Single(u => (string?)u!["id"] == _m._ann)!["_authentication/phoneMethods"]![0]!["smsSignInState"]);

        await online.DeleteEmailAuthMethodAsync(itemId, Ann, email.Id);
        Assert.Equal([AuthMethodType.Phone], (await online.GetUserAuthMethodsAsync(itemId, Ann)).Select(m => m.AuthMethodType));
    }

    [Fact]
    public async Task A_phone_number_out_of_Graph_s_format_is_refused_and_a_user_of_another_organization_is_not_reached()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        var refused = await Assert.ThrowsAnyAsync<Exception>(() => online.CreatePhoneAuthMethodAsync(itemId, Ann, "2065550100", AuthPhoneType.Mobile));
        Assert.Contains("Invalid phone number", refused.ToString());
        await Assert.ThrowsAnyAsync<Exception>(() => online.GetUserAuthMethodsAsync(itemId, "zed@acme.onmicrosoft.com"));
    }

    [Fact]
    public async Task The_bulk_enrollment_consent_makes_the_app_s_principal_and_grants_it_on_Intune_for_all_users()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        Add("applications", $$"""{ "id": "{{Guid.NewGuid()}}", "appId": "{{Wcd}}", "displayName": "Windows Configuration Designer (WCD)" }""");
        Add("servicePrincipals", $$"""{ "id": "{{Guid.NewGuid()}}", "appId": "{{Intune}}", "displayName": "Microsoft Intune" }""");
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        Assert.False(await online.IsServicePrincipalConsentedAsync(itemId, Wcd));
        await online.ProvisionWcdBulkEnrollmentConsentAsync(itemId);
        Assert.True(await online.IsServicePrincipalConsentedAsync(itemId, Wcd));
        var grant = _m.Tenant()["oauth2PermissionGrants"]!.AsArray().Single()!;
        Assert.Equal(("AllPrincipals", "offline_access openid"), ((string?)grant["consentType"], (string?)grant["scope"]));
    }

    [Fact]
    public async Task The_bot_s_Teams_app_is_read_from_the_catalogue_and_installed_once_for_each_user()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        Add("appCatalogs/teamsApps", """{ "id": "cat-1", "externalId": "manifest-1", "displayName": "Helper bot", "appDefinitions": [ { "id": "def-1", "teamsAppId": "cat-1", "version": "1.2.0" } ] }""");
        using var scope = db.Scope(alpha, UserRole.User);
        Setting(scope, alpha, UserSettings.BOT_POLICY, (UserSettings.BOT_POLICY_APP_MANIFEST_ID, "manifest-1"));
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var bot = new ProxyProvider(accessor, scope.ServiceProvider).Bot;

        var status = await bot.GetBotInstalledVersionInfoAsync(itemId);
        Assert.Equal((true, "1.2.0", "cat-1"), (status.IsInstalled, status.InstalledVersion, status.InternalAppId));
        await bot.AddTeamsAppForOrganizationUsersAsync(itemId);
        await bot.AddTeamsAppForOrganizationUsersAsync(itemId);
        Assert.All(_m.Tenant()["users"]!.AsArray(), u => Assert.Equal("cat-1", (string?)u!["_teamwork/installedApps"]!.AsArray().Single()!["teamsApp"]!["id"]));
    }

    [Fact]
    public async Task A_Verified_ID_issuance_request_is_made_with_the_user_s_claims_PIN_and_the_portal_s_callback()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        Setting(scope, alpha, UserSettings.VERIFIED_ID_CONFIG, (UserSettings.VERIFIED_ID_ENABLED, "true"), (UserSettings.VERIFIED_ID_TENANT_ID, _m._tenantId),
            (UserSettings.VERIFIED_ID_CLIENT_ID, _m._appId), (UserSettings.VERIFIED_ID_CLIENT_SECRET, "app-secret"), (UserSettings.VERIFIED_ID_ISSUER_DID, "did:web:acme.test"),
            (UserSettings.VERIFIED_ID_CREDENTIAL_TYPE, "AcmeEmployee"), (UserSettings.VERIFIED_ID_MANIFEST_URL, "https://acme.test/manifest"),
            (UserSettings.VERIFIED_ID_CALLBACK_BASE_URL, "https://panel.acme.test/"));
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);
        var ann = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == "ann").AccountID;

        var issued = await online.CreateVerifiedIdIssuanceRequestAsync(itemId, ann);
        Assert.Equal(VerifiedIdCredentialStatus.ScanRequired, issued.Status);
        Assert.StartsWith("openid-vc://?request_uri=", issued.Url);
        var request = _m.Tenant()["_issuanceRequests"]!.AsArray().Single()!["request"]!;
        Assert.Equal((issued.PinCode, "ann", "https://panel.acme.test/api/Shared/VerifiedIdCallback/Callback"),
            ((string?)request["pin"]!["value"], (string?)request["claims"]!["display_name"], (string?)request["callback"]!["url"]));
    }

    [Fact]
    public async Task A_consent_request_is_decided_once_and_its_decision_is_kept_on_the_organization_s_application()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var app = new AzureApplicationCatalogEntity { AppId = Guid.NewGuid().ToString(), DisplayName = "Contoso CRM", CreatedDateUtc = DateTime.UtcNow, UpdatedDateUtc = DateTime.UtcNow };
        context.Add(app);
        context.SaveChanges();
        var link = new AzureApplicationTenantLinkEntity { ApplicationId = app.Id, ItemId = itemId, FirstSeenUtc = DateTime.UtcNow, LastSeenUtc = DateTime.UtcNow };
        var request = new AzureAppConsentApprovalRequestEntity { ItemId = itemId, AppId = app.AppId, ApplicationId = app.Id, Status = 1, CreatedDateUtc = DateTime.UtcNow, UpdatedDateUtc = DateTime.UtcNow };
        context.AddRange(link, request);
        context.SaveChanges();
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        await online.ApproveConsentAsync(request.Id, alpha, "Needed by sales");
        Assert.Equal(2, (await online.GetConsentApprovalAsync(request.Id)).Status);
        Assert.Equal((byte?)2, context.AzureApplicationTenantLink.AsNoTracking().Single(l => l.Id == link.Id).LastConsentDecision);
        var again = await Assert.ThrowsAnyAsync<Exception>(() => online.DenyConsentAsync(request.Id, alpha, "too late"));
        Assert.Contains("decided already", again.ToString());
    }
}
