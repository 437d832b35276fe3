using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The user and organization pages' steps that the Enterprise Server hands on to the tenant through Core.Server's
/// Microsoft Online provider, on the stand-in of Microsoft's cloud (the set-up of MicrosoftCloudStandInTests: Ann and
/// Ben, Microsoft 365 accounts of the organization "acme").
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudTenantStepsTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _cloud = new();

    public Task InitializeAsync() => _cloud.InitializeAsync();
    public Task DisposeAsync() => _cloud.DisposeAsync();

    private static TalleRex.EnterpriseServer.ClientBuiltin.esOrganizations Orgs(IServiceScope scope, int userId) =>
        new ProxyProvider(new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) },
            scope.ServiceProvider).Organizations;

    private static int AccountId(IServiceScope scope, int itemId, string name) =>
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == name).AccountID;

    private JsonObject? User(string id) => _cloud.Tenant()["users"]!.AsArray().OfType<JsonObject>().SingleOrDefault(u => (string?)u["id"] == id);

    [Fact]
    public async Task A_user_deleted_from_the_tenant_is_restorable_from_its_recycle_bin_and_restored_there()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        var ann = AccountId(scope, itemId, "ann");
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = context.ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value,
            QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users").QuotaID, QuotaValue = -1 });
        context.SaveChanges();

        Assert.Equal(0, await orgs.DeleteUserAsync(itemId, ann, false, false));
        Assert.Null(User(_cloud._ann));
        Assert.True(await orgs.IsUserRestorableFromAzureRecycleBinAsync(itemId, ann));

        Assert.Equal(0, await orgs.SetRestoredUserAsync(new RestoreUserTaskExecuteDataModel { ItemId = itemId, AccountId = ann, SelectedLicenseOfferIds = [] }));
        Assert.Equal("ann@acme.onmicrosoft.com", (string?)User(_cloud._ann)!["userPrincipalName"]);
    }

    [Fact]
    public async Task A_sign_in_name_inherited_by_Microsoft_365_is_changed_in_the_tenant_and_not_without_it()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        var domains = _cloud.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>().Domains;
        domains.Add(new JsonObject { ["id"] = "fabrikam.test", ["isVerified"] = true, ["isDefault"] = false });

        Assert.Equal(0, await orgs.SetUserPrincipalNameAsync(itemId, AccountId(scope, itemId, "ben"), "ben@fabrikam.test", InheritUPN.None));
        Assert.Equal("ben@acme.onmicrosoft.com", (string?)User(_cloud._ben)!["userPrincipalName"]);
        Assert.Equal(0, await orgs.SetUserPrincipalNameAsync(itemId, AccountId(scope, itemId, "ann"), "ann@fabrikam.test", InheritUPN.O365));
        Assert.Equal("ann@fabrikam.test", (string?)User(_cloud._ann)!["userPrincipalName"]);
    }

    [Fact]
    public async Task Sign_in_disabled_with_its_clean_up_steps_disables_the_tenant_user_revokes_its_sessions_and_removes_its_mobile_devices()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        var devices = _cloud.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>().Collection("devices");
        devices.Add(new JsonObject { ["id"] = "phone-1", ["displayName"] = "Ann's phone", ["operatingSystem"] = "iOS", ["_registeredOwners"] = new JsonArray(_cloud._ann) });
        devices.Add(new JsonObject { ["id"] = "laptop-1", ["displayName"] = "Ann's laptop", ["operatingSystem"] = "Windows", ["_registeredOwners"] = new JsonArray(_cloud._ann) });

        await orgs.DisableOrganizationUserAccountExtAsync(itemId, AccountId(scope, itemId, "ann"),
            new DisableUserOptions { DisableUser = true, RemoveAllMobileDevices = true, RevokeAllSessions = true });

        var ann = User(_cloud._ann)!;
        Assert.False((bool)ann["accountEnabled"]!);
        Assert.NotNull(ann["signInSessionsValidFromDateTime"]);
        Assert.Equal(new[] { "laptop-1" }, _cloud.Tenant()["devices"]!.AsArray().Select(d => (string?)d!["id"]));
    }

    [Fact]
    public async Task A_location_saved_to_update_its_users_gives_its_address_to_its_Microsoft_365_users()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        var location = new OrganizationLocation { LocationName = "Leeds", City = "Leeds", Zip = "LS1 4AP", Country = "GB", Address = "1 Park Row" };
        location.Id = await orgs.AddOrganizationLocationAsync(itemId, location);
        foreach (var name in new[] { "ann", "ben" })
            Assert.Equal(0, await orgs.SetExchangeAccountLocationIdAsync(itemId, AccountId(scope, itemId, name), name == "ann" ? location.Id : 0));
        _cloud.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>().Users.OfType<JsonObject>().ToList().ForEach(u => u.Remove("usageLocation"));

        location.UpdateAddressOfAllAssociatedLocationUsers = true;
        Assert.Equal(0, await orgs.UpdateOrganizationLocationAsync(itemId, location));

        Assert.Equal(("Leeds", "1 Park Row", "GB"), ((string?)User(_cloud._ann)!["city"], (string?)User(_cloud._ann)!["streetAddress"], (string?)User(_cloud._ann)!["usageLocation"]));
        Assert.Null(User(_cloud._ben)!["city"]);
    }

    [Fact]
    public async Task A_Microsoft_365_user_s_hire_date_and_new_password_go_to_the_tenant()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        var ann = AccountId(scope, itemId, "ann");

        await orgs.AddOrUpdateOrganizationUserDatePropertyAsync(ann, UserProperty.DateOfHire, new DateTime(2024, 3, 5));
        Assert.Equal("2024-03-05T00:00:00Z", (string?)User(_cloud._ann)!["employeeHireDate"]);

        Assert.Equal(0, await orgs.SetUserPasswordAsync(itemId, ann, "N3w-Passw0rd!x"));
        Assert.Equal("N3w-Passw0rd!x", (string?)_cloud.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>().Users.OfType<JsonObject>()
            .Single(u => (string?)u["id"] == _cloud._ann)["passwordProfile"]!["password"]);
    }

    [Fact]
    public async Task The_user_sync_makes_each_location_an_administrative_unit_with_its_Microsoft_365_users_once()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        int package;
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var orgs = Orgs(scope, alpha);
            var leeds = await orgs.AddOrganizationLocationAsync(itemId, new OrganizationLocation { LocationName = "Leeds" });
            Assert.Equal(0, await orgs.SetExchangeAccountLocationIdAsync(itemId, AccountId(scope, itemId, "ann"), leeds));
            var settings = await orgs.GetOrganizationO365SettingsAsync(itemId);
            settings.SyncAdministrativeUnits = true;
            await orgs.UpdateOrganizationO365SettingsAsync(itemId, settings);
            package = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value;
        }
        using var run = new ScheduledTaskRun(db);
        var values = new Dictionary<string, string> { ["ORGANIZATION_ITEM_ID"] = itemId.ToString(), ["SYNC_ADMINISTRTIVE_UNITS"] = "true", ["SYNC_USERS"] = "false",
            ["SYNC_GROUPS"] = "false", ["SYNC_LICENSES"] = "false", ["SYNC_USERS_ATTRIBUTES_AND_ROLES"] = "false", ["SYNC_DOMAINS"] = "false" };

        await run.Run(package, MosO365UserSyncTask.TaskId, values, alpha, UserRole.User);
        await run.Run(package, MosO365UserSyncTask.TaskId, values, alpha, UserRole.User);

        var unit = Assert.Single(_cloud.Tenant()["administrativeUnits"]!.AsArray())!;
        Assert.Equal("Leeds", (string?)unit["displayName"]);
        Assert.Equal(new[] { _cloud._ann }, unit["_members"]!.AsArray().Select(m => (string?)m));
    }

    [Fact]
    public async Task An_organization_deleted_without_leaving_its_users_in_Microsoft_365_removes_them_from_the_tenant()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using (var seed = db.Scope(1))
        {
            // A device settings profile of the organization, as its devices page saves one.
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.WinAgentSettings.Add(new WinAgentSettingsEntity { Name = "Acme devices", ItemId = itemId, UpdatedAt = DateTime.UtcNow });
            context.SaveChanges();
        }
        using var scope = db.Scope(alpha, UserRole.User);

        Assert.Equal(0, await Orgs(scope, alpha).DeleteOrganizationAsync(itemId, false));

        Assert.Empty(_cloud.Tenant()["users"]!.AsArray());
        Assert.Equal(2, _cloud.Tenant()["deletedItems"]!.AsArray().Count);
    }
    [Fact]
    public async Task Enforcing_MFA_with_conditional_access_makes_the_tenant_s_policy_and_turning_it_off_removes_it()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        JsonObject[] Policies() => _cloud.Tenant()["identity/conditionalAccess/policies"]?.AsArray().OfType<JsonObject>().ToArray() ?? [];

        Assert.Equal(0, await orgs.UpdateOrganizationAzureSecuritySettingsAsync(itemId, new OrganizationAzureSecuritySettings { EmsSettingsEnforceMfaWithConditionalAccessRule = true }));
        var policy = Assert.Single(Policies());
        Assert.Equal(("Enforce MFA", "mfa"), ((string?)policy["displayName"], (string?)policy["grantControls"]!["builtInControls"]![0]));

        Assert.Equal(0, await orgs.UpdateOrganizationAzureSecuritySettingsAsync(itemId, new OrganizationAzureSecuritySettings()));
        Assert.Empty(Policies());
    }

    [Fact]
    public async Task An_alert_template_published_to_an_organization_makes_its_action_group_and_the_rule_names_the_group_s_resource_id()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var tenant = _cloud.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Collection("azure/subscriptions").Add(new JsonObject { ["subscriptionId"] = "sub-1", ["displayName"] = "Acme Azure" });
        var orgs = Orgs(scope, alpha);
        var settings = await orgs.GetOrganizationO365SettingsAsync(itemId);
        settings.OrganizationAzureSettings = new OrganizationAzureSettings { SubscriptionsIds = ["sub-1"] };
        await orgs.UpdateOrganizationO365SettingsAsync(itemId, settings);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);
        var template = await online.AddOrUpdateAzureActivityLogAlertTemplateAsync(alpha, 0, true, false, "Microsoft.Compute/virtualMachines", "Deleted VMs", "A VM deleted",
            "ops@acme.test", null, null, "Administrative", "Microsoft.Compute/virtualMachines/delete", "", "", "");

        await online.CreateOrUpdateAzureAlertRulesAsync(itemId, "alerts", "westeurope", template.Id);

        var resources = _cloud.Tenant()["azure/resources"]!.AsArray().OfType<JsonObject>().ToList();
        var group = resources.Single(r => (string?)r["type"] == "Microsoft.Insights/actionGroups");
        Assert.Equal("ops@acme.test", (string?)group["properties"]!["emailReceivers"]![0]!["emailAddress"]);
        var rule = resources.Single(r => (string?)r["type"] == "microsoft.insights/activityLogAlerts");
        Assert.Equal((string?)group["id"], (string?)rule["properties"]!["actions"]!["actionGroups"]![0]!["actionGroupId"]);
    }
    [Fact]
    public async Task An_archive_kept_in_the_organization_s_Azure_blob_store_downloads_by_a_SAS_URI_signed_with_its_storage_key()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var archive = new ExchangeAccountsArchivesEntity { AccountID = AccountId(scope, itemId, "ann"), Name = "2024.pst", Date = DateTime.UtcNow,
            ArchivePath = "https://acmearchives.blob.core.windows.net/pstarchives/ann/2024.pst" };
        context.ExchangeAccountsArchives.Add(archive);
        context.SaveChanges();
        var general = await orgs.GetOrganizationGeneralSettingsAsync(itemId);
        general.AzureStorageAccountResourceId = "/subscriptions/sub-1/resourceGroups/archives/providers/Microsoft.Storage/storageAccounts/acmearchives";
        general.AzureStorageAccountKey = Convert.ToBase64String(new byte[64]);
        await orgs.UpdateOrganizationGeneralSettingsAsync(itemId, general);

        var uri = await orgs.GetArchiveFileSasUriAsync(itemId, archive.AccountID, archive.ID);

        Assert.Equal("https://acmearchives.blob.core.windows.net/pstarchives/ann/2024.pst", uri.GetLeftPart(UriPartial.Path));
        Assert.Contains("sig=", uri.Query);
    }
}
