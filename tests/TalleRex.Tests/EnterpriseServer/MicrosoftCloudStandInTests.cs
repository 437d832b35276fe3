using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Microsoft 365 jobs from the portal's es* client through the Enterprise Server and Core.Server on loopback to the
/// Microsoft Online provider, which signs in and calls Graph at the addresses of Core.Server's MicrosoftCloud settings:
/// here the stand-in of Microsoft's cloud (stubs/MicrosoftCloud.Api) over a tenant in a JSON file. Core.Server's cloud
/// addresses are the process's, so the classes that start a stand-in run one at a time (one collection).
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudStandInTests : IAsyncLifetime
{
    private const string Password = "m365-s3cret";
    private const string E3 = "6fd2c87f-b296-42f0-b197-1e91e994b900", Exo = "efb87545-963c-4e0d-99df-69c6916d9eb0";
    internal readonly string _tenantId = Guid.NewGuid().ToString(), _appId = Guid.NewGuid().ToString();
    internal readonly string _ann = Guid.NewGuid().ToString(), _ben = Guid.NewGuid().ToString();
    internal string _file = null!;
    internal WebApplication _cloud = null!, _core = null!;

    public async Task InitializeAsync()
    {
        _file = Path.Combine(Path.GetTempPath(), "m365-" + Guid.NewGuid() + ".json");
        File.WriteAllText(_file, $$"""
            { "id": "{{_tenantId}}", "displayName": "Acme", "application": { "appId": "{{_appId}}", "secret": "app-secret" },
              "domains": [ { "id": "acme.onmicrosoft.com", "isDefault": true, "isInitial": true, "isVerified": true, "authenticationType": "Managed", "supportedServices": [ "Email" ] } ],
              "subscribedSkus": [ { "id": "{{_tenantId}}_{{E3}}", "skuId": "{{E3}}", "skuPartNumber": "ENTERPRISEPACK", "capabilityStatus": "Enabled", "appliesTo": "User",
                  "prepaidUnits": { "enabled": 1, "suspended": 0, "warning": 0 },
                  "servicePlans": [ { "servicePlanId": "{{Exo}}", "servicePlanName": "EXCHANGE_S_ENTERPRISE", "appliesTo": "User" } ] } ],
              "users": [ { "id": "{{_ann}}", "displayName": "Ann Lee", "userPrincipalName": "ann@acme.onmicrosoft.com", "mailNickname": "ann",
                  "accountEnabled": true, "userType": "Member", "usageLocation": "US", "assignedLicenses": [] },
                { "id": "{{_ben}}", "displayName": "Ben Ray", "userPrincipalName": "ben@acme.onmicrosoft.com", "mailNickname": "ben",
                  "accountEnabled": true, "userType": "Member", "usageLocation": "US", "assignedLicenses": [] } ] }
            """);
        _cloud = MicrosoftCloud.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0", "--Tenant", _file]);
        await _cloud.StartAsync();
        var cloud = _cloud.Urls.First();
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password,
            "--MicrosoftCloud:Login=" + cloud, "--MicrosoftCloud:Graph=" + cloud, "--MicrosoftCloud:Security=" + cloud, "--MicrosoftCloud:SecurityCenter=" + cloud, "--MicrosoftCloud:VerifiedId=" + cloud,
            "--MicrosoftCloud:ResourceManager=" + cloud, "--MicrosoftCloud:PartnerCenter=" + cloud, "--MicrosoftCloud:PartnerCommerce=" + cloud]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        await _cloud.DisposeAsync();
        File.Delete(_file);
    }

    internal WebApplication Cloud => _cloud;

    /// <summary>Customer alpha's organization "acme" joined to the stand-in's tenant, on this Core.Server's Microsoft 365 service.</summary>
    internal (int Alpha, int ItemId) Seed(EsDatabase db)
    {
        int alphaId, packageId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "cs01", ServerUrl = _core.Urls.First() + "/", Password = Password };
            context.AddRange(alpha, server);
            context.SaveChanges();
            var orgProvider = new ProvidersEntity { GroupID = context.ResourceGroups.Single(g => g.GroupName == "Hosted Organizations").GroupID,
                ProviderName = "Organizations", DisplayName = "Organizations", ProviderType = typeof(RecordingOrganization).AssemblyQualifiedName };
            context.Add(orgProvider);
            context.SaveChanges();
            var msol = context.Providers.Single(p => p.ProviderName == "MicrosoftOnlineServices");
            var orgService = new ServicesEntity { ServerID = server.ServerID, ProviderID = orgProvider.ProviderID, ServiceName = "Organizations" };
            var msolService = new ServicesEntity { ServerID = server.ServerID, ProviderID = msol.ProviderID, ServiceName = "Microsoft 365" };
            var eo = context.Providers.Single(p => p.ProviderName == "ExchangeOnline");
            var eoService = new ServicesEntity { ServerID = server.ServerID, ProviderID = eo.ProviderID, ServiceName = "Exchange Online" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(orgService, msolService, eoService, space);
            context.SaveChanges();
            foreach (var service in new[] { msolService, eoService })
                context.AddRange(
                    new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "TalleRexTenantApplicationClientId", PropertyValue = _appId },
                    new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "TalleRexTenantApplicationClientSecret", PropertyValue = "app-secret" },
                    new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
            context.AddRange(
                new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "" },
                new DomainsEntity { PackageID = space.PackageID, DomainName = "fabrikam.test", RegistrarName = "" },
                new O365OffersEntity { OfferId = "E3", DisplayName = "Office 365 E3", OfferUrl = "https://offers.test/E3/" + E3, UnitType = "Licenses" },
                new PackageServicesEntity { PackageID = space.PackageID, ServiceID = orgService.ServiceID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = eo.GroupID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = orgProvider.GroupID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = msol.GroupID },
                new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Organizations").QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            (alphaId, packageId) = (alpha.UserID, space.PackageID);
        }
        RecordingProvider.SetAnswer<RecordingOrganization>(nameof(RecordingOrganization.CreateOrganization), new Organization { DistinguishedName = "OU=acme", OrganizationId = "acme" });
        using var owner = db.Scope(alphaId, UserRole.User);
        var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(owner.ServiceProvider);
        var itemId = orgs.CreateOrganization(packageId, "acme", "Acme", "acme.test", null);
        Assert.True(itemId > 0, $"CreateOrganization answered {itemId}");
        orgs.UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = Guid.Parse(_tenantId), TenantDefaultDomain = "acme.onmicrosoft.com" });
        var context2 = owner.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context2.ExchangeOrganizationDomains.Add(new ExchangeOrganizationDomainsEntity { ItemID = itemId, DomainID = context2.Domains.Single(d => d.DomainName == "fabrikam.test").DomainID });
        foreach (var (name, id) in new[] { ("ann", _ann), ("ben", _ben) })
            context2.ExchangeAccounts.Add(new ExchangeAccountsEntity
            {
                ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = name, DisplayName = name, AzureObjectId = id,
                PrimaryEmailAddress = $"{name}@acme.onmicrosoft.com", UserPrincipalName = $"{name}@acme.onmicrosoft.com", IsO365Account = true, CreatedDate = DateTime.Now,
            });
        context2.SaveChanges();
        return (alphaId, itemId);
    }

    internal static TalleRex.EnterpriseServer.ClientBuiltin.esMicrosoftOnlineServices Online(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider).MicrosoftOnline;
    }

    internal JsonObject Tenant() => JsonNode.Parse(File.ReadAllText(_file))!.AsObject();

    [Fact]
    public async Task Guests_are_invited_listed_renamed_and_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        await online.InviteGuestUserAsync(itemId, "gus@partner.test", "Welcome", 30, "https://acme.test/", "Gus");
        await online.InviteGuestUserAsync(itemId, "gia@partner.test", "Welcome", 0, "https://acme.test/", "Gia");
        var guests = await online.GetGuestUsersAsync(itemId);
        Assert.Equal(new[] { "gia@partner.test", "gus@partner.test" }, guests.Select(g => g.EmailAddress).Order());

        var gus = guests.Single(g => g.EmailAddress == "gus@partner.test");
        await online.SetGuestUserDisplayNameAsync(itemId, gus.ObjectId.ToString(), "Gus Partner");
        Assert.Equal("Gus Partner", (await online.GetGuestUserAsync(itemId, gus.ObjectId.ToString())).DisplayName);

        await online.RemoveGuestUserAsync(itemId, gus.UserPrincipalName, gus.ObjectId.ToString());
        Assert.Equal(new[] { "gia@partner.test" }, (await online.GetGuestUsersAsync(itemId)).Select(g => g.EmailAddress));
    }

    private static int DomainId(IServiceScope scope, string name) =>
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Domains.Single(d => d.DomainName == name).DomainID;

    [Fact]
    public async Task Two_domains_are_added_to_the_tenant_show_their_record_and_are_verified()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        foreach (var name in new[] { "acme.test", "fabrikam.test" })
        {
            var added = await online.AddO365DomainAsync(itemId, DomainId(scope, name));
            Assert.True(added.IsSuccess, string.Join(", ", added.ErrorCodes));
            Assert.False((await online.GetO365DomainAsync(itemId, DomainId(scope, name))).Status);
            var code = (string?)Tenant()["domains"]!.AsArray().Single(d => (string?)d!["id"] == name)!["_code"];
            Assert.Equal(code, "MS=" + (await online.GetO365DomainVerificationDnsAsync(itemId, DomainId(scope, name))).Value);
        }
        Assert.True((await online.VerifyO365DomainAsync(itemId, DomainId(scope, "fabrikam.test"))).IsSuccess);

        Assert.True((await online.GetO365DomainAsync(itemId, DomainId(scope, "fabrikam.test"))).Status);
        Assert.False((await online.GetO365DomainAsync(itemId, DomainId(scope, "acme.test"))).Status);
    }

    [Fact]
    public async Task A_licence_is_assigned_and_the_next_one_past_the_SKU_s_count_is_refused_with_Graph_s_error()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);
        var accounts = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Where(a => a.ItemID == itemId).ToDictionary(a => a.AccountName!, a => a.AccountID);

        var assigned = await online.AddO365LicenseToUserAsync(new O365UserLicense { ItemId = itemId, AccountId = accounts["ann"], OfferId = "E3" }, false);
        Assert.True(assigned.IsSuccess, string.Join(", ", assigned.ErrorCodes));
        Assert.Equal(E3, (string?)Tenant()["users"]!.AsArray().Single(u => (string?)u!["id"] == _ann)!["assignedLicenses"]![0]!["skuId"]);

        var refused = await Assert.ThrowsAnyAsync<Exception>(() => online.AddO365LicenseToUserAsync(new O365UserLicense { ItemId = itemId, AccountId = accounts["ben"], OfferId = "E3" }, false));
        Assert.Contains($"Subscription with SKU {E3} does not have any available licenses", refused.ToString());
        Assert.Empty(Tenant()["users"]!.AsArray().Single(u => (string?)u!["id"] == _ben)!["assignedLicenses"]!.AsArray());
    }

    [Fact]
    public async Task A_panel_user_is_made_in_the_tenant_listed_read_and_deleted()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var cy = new ExchangeAccountsEntity { ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = "cy", DisplayName = "Cy Doe",
            PrimaryEmailAddress = "cy@acme.onmicrosoft.com", UserPrincipalName = "cy@acme.onmicrosoft.com", CreatedDate = DateTime.Now };
        context.ExchangeAccounts.Add(cy);
        context.SaveChanges();
        Assert.Equal(new[] { "ann@acme.onmicrosoft.com", "ben@acme.onmicrosoft.com" }, (await online.GetO365UsersAsync(itemId, _tenantId)).Order());

        var made = await online.SetUserSynchronizationWithO365Async(itemId, cy.AccountID, true);
        Assert.True(made.IsSuccess, string.Join(", ", made.ErrorCodes));
        Assert.Contains("cy@acme.onmicrosoft.com", await online.GetO365UsersAsync(itemId, _tenantId));
        var id = (string?)Tenant()["users"]!.AsArray().Single(u => (string?)u!["userPrincipalName"] == "cy@acme.onmicrosoft.com")!["id"];
        Assert.Equal(id, await online.GetO365UserAzureObjectIdAsync(itemId, "cy@acme.onmicrosoft.com"));

        Assert.True((await online.SetUserSynchronizationWithO365Async(itemId, cy.AccountID, false)).IsSuccess);
        Assert.DoesNotContain("cy@acme.onmicrosoft.com", await online.GetO365UsersAsync(itemId, _tenantId));
    }

    [Fact]
    public async Task Two_Microsoft_365_groups_are_made_with_their_owners_and_one_is_deleted()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var sales = await online.CreateMicrosoft365GroupAsync(itemId, "Sales", "sales", "Sales team", ["ann@acme.onmicrosoft.com"]);
        await online.CreateMicrosoft365GroupAsync(itemId, "Support", "support", "Support team", ["ben@acme.onmicrosoft.com"]);
        var groups = await online.GetAllMicrosoft365GroupsFromAzureAsync(itemId);
        Assert.Equal(new[] { "Sales", "Support" }, groups.Select(g => g.DisplayName).Order());
        Assert.Equal(new[] { _ann }, Tenant()["groups"]!.AsArray().Single(g => (string?)g!["displayName"] == "Sales")!["_owners"]!.AsArray().Select(o => (string?)o));

        await online.DeleteMicrosoft365GroupAsync(itemId, sales);
        Assert.Equal(new[] { "Support" }, (await online.GetAllMicrosoft365GroupsFromAzureAsync(itemId)).Select(g => g.DisplayName));
    }

    [Fact]
    public async Task The_distribution_list_page_s_manager_picker_lists_the_tenant_s_users_with_an_Exchange_plan()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);
        var ann = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == "ann").AccountID;
        Assert.True((await online.AddO365LicenseToUserAsync(new O365UserLicense { ItemId = itemId, AccountId = ann, OfferId = "E3" }, false)).IsSuccess);

        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var picker = await new ProxyProvider(accessor, scope.ServiceProvider).ExchangeOnline.GetExchangeOnlineMailboxesFromGraphAsync(itemId);
        Assert.Equal(new[] { "ann@acme.onmicrosoft.com" }, picker.Select(m => m.UserPrincipalName));
    }
}
