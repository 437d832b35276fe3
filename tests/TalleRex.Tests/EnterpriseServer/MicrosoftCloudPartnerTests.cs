using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Partner Center, GDAP and Azure Resource Manager jobs from the es* client through the Enterprise Server and Core.Server's
/// Microsoft Online provider on the stand-in of Microsoft's cloud (set up by <see cref="MicrosoftCloudStandInTests"/>),
/// the partner signed in by its refresh token.
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudPartnerTests : IAsyncLifetime
{
    private const string AzureOffer = "MS-AZR-0145P";
    private readonly MicrosoftCloudStandInTests _m = new();
    private readonly string _fabrikam = Guid.NewGuid().ToString(), _sub1 = Guid.NewGuid().ToString(), _sub2 = Guid.NewGuid().ToString();

    public async Task InitializeAsync()
    {
        await _m.InitializeAsync();
        var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        var t = _m._tenantId;
        tenant.Application["refreshTokens"] = new JsonArray("partner-refresh");
        tenant.Data["partnerCenter/profiles"] = JsonNode.Parse("""[ { "id": "billing", "companyName": "Partner", "address": { "country": "US" } } ]""");
        tenant.Data["partnerCenter/agreements"] = JsonNode.Parse("""[ { "templateId": "mca-1", "type": "MicrosoftCustomerAgreement" } ]""");
        tenant.Data["partnerCenter/customers"] = JsonNode.Parse($$"""
            [ { "id": "{{t}}", "companyProfile": { "tenantId": "{{t}}", "domain": "acme.onmicrosoft.com", "companyName": "Acme" }, "relationshipToPartner": "reseller",
                "_subscriptions": [
                  { "id": "{{Guid.NewGuid()}}", "offerId": "CFQ7TTC0LF8Q:0001", "offerName": "Microsoft 365 E3", "quantity": 5, "unitType": "Licenses", "status": "active",
                    "termDuration": "P1Y", "billingCycle": "monthly", "orderId": "o-1", "links": { "offer": { "uri": "/offers/CFQ7TTC0LF8Q:0001" } } },
                  { "id": "{{Guid.NewGuid()}}", "offerId": "CFQ7TTC0LFLX:0002", "offerName": "Teams Phone", "quantity": 1, "unitType": "Licenses", "status": "suspended",
                    "termDuration": "P1M", "billingCycle": "monthly", "orderId": "o-2", "links": { "offer": { "uri": "/offers/CFQ7TTC0LFLX:0002" } } } ] },
              { "id": "{{_fabrikam}}", "companyProfile": { "tenantId": "{{_fabrikam}}", "domain": "fabrikam.onmicrosoft.com", "companyName": "Fabrikam" }, "relationshipToPartner": "reseller" } ]
            """);
        tenant.Data["azure/subscriptions"] = JsonNode.Parse($$"""
            [ { "subscriptionId": "{{_sub1}}", "displayName": "Acme production" }, { "subscriptionId": "{{_sub2}}", "displayName": "Acme test", "state": "Disabled" } ]
            """);
        tenant.Save();
    }

    public Task DisposeAsync() => _m.DisposeAsync();

    /// <summary>The organization of <see cref="MicrosoftCloudStandInTests"/>, its service signed in to Partner Center as the partner.</summary>
    private (int Alpha, int ItemId) Seed(EsDatabase db)
    {
        var seeded = _m.Seed(db);
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var service = context.Services.Single(s => s.ServiceName == "Microsoft 365").ServiceID;
        foreach (var (name, value) in new[] { ("CSPartnerId", _m._tenantId), ("ApiAuthRefreshToken", "partner-refresh"),
                     ("TalleRexApplicationClientId", _m._appId), ("TalleRexApplicationClientSecret", "app-secret") })
            context.Add(new ServicePropertiesEntity { ServiceID = service, PropertyName = name, PropertyValue = value });
        context.O365Offers.Add(new O365OffersEntity { OfferId = AzureOffer, DisplayName = "Azure pay-as-you-go", OfferUrl = "https://offers.test/" + AzureOffer, UnitType = "Usage" });
        context.SaveChanges();
        return seeded;
    }

    private JsonObject Customer(string id) => JsonNode.Parse(File.ReadAllText(_m._file))!["partnerCenter/customers"]!.AsArray()
        .OfType<JsonObject>().Single(c => (string?)c["id"] == id);

    [Fact]
    public async Task The_partner_lists_its_customers_not_yet_joined_and_reads_one()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        var free = await online.GetResellerFreeContractsAsync(itemId);
        Assert.Equal(new[] { "Fabrikam" }, free.Value.Select(c => c.DisplayName));
        Assert.True((await online.O365CustomerExistAsync(itemId, Guid.Parse(_fabrikam))).Value);
        Assert.False((await online.O365CustomerExistAsync(itemId, Guid.NewGuid())).Value);
    }

    [Fact]
    public async Task The_change_licences_page_s_subscriptions_are_the_customer_s_active_ones()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        var active = await online.GetMosSubscriptionsSimplifyAsync(itemId, true);
        Assert.Equal(new[] { "CFQ7TTC0LF8Q/0001/P1Y/Monthly" }, active.Select(s => s.OfferId));
        Assert.Equal(2, (await online.GetMosSubscriptionsSimplifyAsync(itemId, false)).Length);
    }

    [Fact]
    public async Task A_GDAP_relationship_is_made_for_the_organization_listed_and_given_the_policy_s_access_assignments()
    {
        using var db = new EsDatabase();
        var (_, itemId) = Seed(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.AZURE_GDAP_POLICY, PropertyName = UserSettings.AZURE_GDAP_POLICY_VALUE,
                PropertyValue = """
                    [ { "PolicyName": "Helpdesk", "IsDefault": true, "Duration": 90, "PartnerName": "Partner", "RoleDefinitionsIds": [ "729827e3-9c14-49f7-bb1b-9608f156bbb8" ],
                        "AccessAssignments": [ { "SecurityGroupId": "5a1b2c3d-0000-4000-8000-000000000001", "SecurityGroupName": "Helpdesk agents", "RoleDefinitionsIds": [ "729827e3-9c14-49f7-bb1b-9608f156bbb8" ] } ] } ]
                    """ });
            context.SaveChanges();
        }
        using var scope = db.Scope(1);
        var online = Admin(scope);

        var made = await online.CreateDelegatedAdminRelationshipAsync(itemId, "Helpdesk");
        Assert.Equal(_m._tenantId, made.Customer.TenantId);
        Assert.Equal(new[] { made.Id }, (await online.GetDelegatedAdminRelationshipsForOrgAsync(itemId)).Select(r => r.Id));

        await online.CreateAdminRelationshipAccessAssignmentsAsync(itemId, made);
        var assignment = Assert.Single(await online.GetAccessAssignmentsAsync(made.Id));
        Assert.Equal("5a1b2c3d-0000-4000-8000-000000000001", assignment.AccessContainer.AccessContainerId);
    }

    [Fact]
    public async Task The_customer_accepts_the_cloud_agreement_sent_to_it_once()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);
        await online.SendMSCloudAgreementMessagesAsync(itemId, "https://portal.test", "ann@acme.test");
        var link = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().PublicLinks.Single().Link;
        Assert.StartsWith("https://portal.test/x/", link);
        var acceptance = new CloudAgreementAcceptance { Id = link.Split('/').Last(), FirstName = "Ann", LastName = "Lee", Email = "ann@acme.test", Ip = "127.0.0.1" };

        var open = new ProxyProvider(new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) },
            scope.ServiceProvider).MicrosoftOnlineOpen;
        await open.AcceptCloudAgreementAsync(acceptance);
        var agreement = Assert.Single(Customer(_m._tenantId)["_agreements"]!.AsArray());
        Assert.Equal(("mca-1", "ann@acme.test"), ((string?)agreement!["templateId"], (string?)agreement["primaryContact"]!["email"]));
        Assert.True(await online.CheckCustomerAgreementsExistanseAsync(itemId));

        var again = await Assert.ThrowsAnyAsync<Exception>(() => open.AcceptCloudAgreementAsync(acceptance));
        Assert.Contains("accepted already", again.ToString());
    }

    [Fact]
    public async Task Azure_subscriptions_are_listed_and_an_ordered_offer_stays_unpaid()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        var subscriptions = await online.GetAzureSubsciptionsAsync(itemId);
        Assert.Equal(new[] { ("Acme production", "Enabled"), ("Acme test", "Disabled") }, subscriptions.Select(s => (s.DisplayName, s.State)).OrderBy(s => s.DisplayName));

        var ordered = await online.AddOrAttachAzureSubscriptionAsync(itemId, AzureOffer, alpha, "");
        Assert.True(ordered.IsSuccess, string.Join(", ", ordered.ErrorCodes));
        var order = Assert.Single(Customer(_m._tenantId)["_orders"]!.AsArray());
        Assert.Equal(("pending", AzureOffer), ((string?)order!["status"], (string?)order["lineItems"]![0]!["offerId"]));
        Assert.Null(ordered.AdditionalInfo);
    }

    [Fact]
    public async Task A_subscription_that_is_not_the_tenant_s_is_not_attached()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);

        var refused = await MicrosoftCloudStandInTests.Online(scope, alpha).AddOrAttachAzureSubscriptionAsync(itemId, AzureOffer, alpha, Guid.NewGuid().ToString());
        Assert.Equal(new[] { "AZURE_SUBSCRIPTION_NOT_FOUND" }, refused.ErrorCodes);
    }

    [Fact]
    public async Task The_attached_azure_subscription_is_renamed_and_the_customer_gets_the_organizations_budget_on_the_tenant()
    {
        var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Collection("partnerCenter/customers")[0]!["_subscriptions"]!.AsArray().Add(JsonNode.Parse($$"""
            { "id": "{{_sub1}}", "offerId": "{{AzureOffer}}", "offerName": "Azure", "friendlyName": "Acme production", "quantity": 1, "status": "active" }
            """));
        tenant.Save();
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);
        Assert.True((await online.AddOrAttachAzureSubscriptionAsync(itemId, AzureOffer, alpha, _sub1)).IsSuccess);

        await online.RunChangeAzureSubscriptionFriendlyNameTaskAsync(itemId, "Acme Microsoft Azure");
        var organizations = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider).Organizations;
        var settings = await organizations.GetOrganizationO365SettingsAsync(itemId);
        settings.OrganizationAzureSettings = new() { Budget = 250 };
        await organizations.UpdateOrganizationO365SettingsAsync(itemId, settings);
        Assert.True((await online.SyncAzureCustomerBudgetAsync(itemId)).IsSuccess);

        var saved = JsonNode.Parse(File.ReadAllText(_m._file))!;
        Assert.Equal("Acme Microsoft Azure", (string?)saved["azure/subscriptions"]!.AsArray().Single(s => (string?)s!["subscriptionId"] == _sub1)!["displayName"]);
        Assert.Equal(250m, (decimal?)Customer(_m._tenantId)["_usagebudget"]!["amount"]);
    }

    private static TalleRex.EnterpriseServer.ClientBuiltin.esMicrosoftOnlineServices Admin(IServiceScope scope)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin)) };
        return new ProxyProvider(accessor, scope.ServiceProvider).MicrosoftOnline;
    }
}
