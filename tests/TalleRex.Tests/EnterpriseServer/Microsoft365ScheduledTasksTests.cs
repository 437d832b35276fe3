using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled task kinds of Microsoft 365's users, guests, MFA, audit log and applications, each saved and run as the
/// scheduled tasks page does (<see cref="ScheduledTaskRun"/>) for the organization "acme" of <see cref="MicrosoftCloudStandInTests"/>,
/// joined to the stand-in of Microsoft's cloud; their result read in the panel's rows, the tenant file and their letters.
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class Microsoft365ScheduledTasksTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _m = new();

    public Task InitializeAsync() => _m.InitializeAsync();
    public Task DisposeAsync() => _m.DisposeAsync();

    private MicrosoftCloud.Api.Tenant Tenant => _m.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();

    private void Hold(string collection, params string[] objects) =>
        Tenant.Locked(() => { foreach (var o in objects) Tenant.Collection(collection).Add(JsonNode.Parse(o)); return 0; });

    private static string User(string name, string display, string type = "Member") =>
        $$"""{ "id": "{{Guid.NewGuid()}}", "displayName": "{{display}}", "userPrincipalName": "{{name}}@acme.onmicrosoft.com", "mailNickname": "{{name}}", "accountEnabled": true, "userType": "{{type}}", "usageLocation": "US", "assignedLicenses": [] }""";

    private static (int Package, List<ExchangeAccountsEntity> Accounts) Read(EsDatabase db, int itemId)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        return (context.ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value, context.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId).ToList());
    }

    /// <summary>The space's users quota, which the import keeps to.</summary>
    private static void AllowUsers(EsDatabase db, int package, int users)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.Add(new PackageQuotasEntity { PackageID = package, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users").QuotaID, QuotaValue = users });
        context.SaveChanges();
    }

    private static Dictionary<string, string> Values(params (string Id, object Value)[] values) =>
        values.ToDictionary(v => v.Id, v => Convert.ToString(v.Value, CultureInfo.InvariantCulture)!);

    [Fact]
    public async Task User_sync_imports_the_tenant_s_new_users_and_groups_and_takes_their_names()
    {
        Hold("users", User("cid", "Cid Moe"));
        Hold("groups", $$"""{ "id": "{{Guid.NewGuid()}}", "displayName": "Sales", "mailNickname": "sales", "securityEnabled": true, "mailEnabled": false, "groupTypes": [] }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        AllowUsers(db, Read(db, itemId).Package, 10);
        using var run = new ScheduledTaskRun(db);

        await run.Run(Read(db, itemId).Package, MosO365UserSyncTask.TaskId, Values(("ORGANIZATION_ITEM_ID", itemId), ("SYNC_USERS", true), ("SYNC_GROUPS", true),
            ("SYNC_USERS_ATTRIBUTES_AND_ROLES", true), ("SYNC_LICENSES", false), ("SYNC_DOMAINS", false), ("EMAIL_ADDRESS_TO_NOTIFY", "ops@acme.test")), alpha, UserRole.User);

        var accounts = Read(db, itemId).Accounts;
        Assert.Contains(accounts, a => a.UserPrincipalName == "cid@acme.onmicrosoft.com" && a.IsO365Account);
        Assert.Contains(accounts, a => a.DisplayName == "Sales" && a.AccountType == (int)ExchangeAccountType.SecurityGroup);
        Assert.Equal("Ann Lee", accounts.Single(a => a.AccountName == "ann").DisplayName);
        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@acme.test", letter.To);
        Assert.Contains("cid@acme.onmicrosoft.com", letter.Body);
    }

    [Fact]
    public async Task Missing_users_are_listed_in_test_mode_and_imported_past_the_tenant_s_administrators_otherwise()
    {
        Hold("users", User("cid", "Cid Moe"), User("dee", "Dee Poe"));
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        var package = Read(db, itemId).Package;
        AllowUsers(db, package, 10);
        using var run = new ScheduledTaskRun(db);

        await run.Run(package, MissingO365UserNotificationTask.TaskId, Values(("EMAIL_ADDRESSES_TO_NOTIFY", "ops@acme.test"), ("TEST_MODE", true), ("IMPORT_USERS", true)), alpha, UserRole.User);
        var letter = Assert.Single(run.Letters);
        Assert.Contains("cid@acme.onmicrosoft.com", letter.Body);
        Assert.Contains("dee@acme.onmicrosoft.com", letter.Body);
        Assert.DoesNotContain(Read(db, itemId).Accounts, a => a.AccountName is "cid" or "dee");

        await run.Run(package, MissingO365UserNotificationTask.TaskId, Values(("EMAIL_ADDRESSES_TO_NOTIFY", "ops@acme.test"), ("TEST_MODE", false), ("IMPORT_USERS", true)), alpha, UserRole.User);
        Assert.Equal(2, Read(db, itemId).Accounts.Count(a => a.AccountName is "cid" or "dee" && a.IsO365Account));
    }

    [Fact]
    public async Task Credential_regeneration_gives_the_tenant_application_a_new_secret_and_reports_it()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        Tenant.Locked(() =>
        {
            Tenant.Application["refreshTokens"] = new JsonArray("partner-refresh");
            Tenant.Data["applications"] = JsonNode.Parse($$"""[ { "id": "{{Guid.NewGuid()}}", "appId": "{{_m._appId}}", "displayName": "TalleRex", "passwordCredentials": [], "keyCredentials": [] } ]""");
            return 0;
        });
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var service = context.Services.Single(s => s.ServiceName == "Microsoft 365").ServiceID;
            foreach (var (name, value) in new[] { ("CSPartnerId", _m._tenantId), ("ApiAuthRefreshToken", "partner-refresh"), ("TalleRexApplicationClientId", _m._appId), ("TalleRexApplicationClientSecret", "app-secret") })
                context.Add(new ServicePropertiesEntity { ServiceID = service, PropertyName = name, PropertyValue = value });
            context.SaveChanges();
            var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(admin.ServiceProvider);
            var settings = orgs.GetOrganizationO365Settings(itemId);
            settings.TenantApplicationClientId = _m._appId;
            orgs.UpdateOrganizationO365Settings(itemId, settings);
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(Read(db, itemId).Package, MosO365CredentialRegenerateTask.TaskId, Values(("NOTIFY_EMAIL", "ops@acme.test"), ("NOTIFY_ON_FAIL", true), ("NOTIFY_ON_SUCCESS", true)));

        Assert.Single(_m.Tenant()["applications"]![0]!["passwordCredentials"]!.AsArray());
        var letter = Assert.Single(run.Letters);
        Assert.Contains("regenerated", letter.Subject);
        Assert.Contains("Acme", letter.Body);
    }

    [Fact]
    public async Task Guests_are_reported_and_the_expired_one_is_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var online = MicrosoftCloudStandInTests.Online(scope, alpha);
            await online.InviteGuestUserAsync(itemId, "gus@partner.test", "Welcome", 30, "https://acme.test/", "Gus");
            await online.InviteGuestUserAsync(itemId, "gia@partner.test", "Welcome", 30, "https://acme.test/", "Gia");
            var gia = (await online.GetGuestUsersAsync(itemId)).Single(g => g.EmailAddress == "gia@partner.test");
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var expirations = JsonSerializer.Deserialize<Dictionary<string, DateTime>>(context.ExchangeOrganizationSettings.Single(s => s.ItemID == itemId && s.SettingsName == "GuestUsersExpiration").Xml!)!;
            expirations[gia.ObjectId.ToString()] = DateTime.UtcNow.Date.AddDays(-1);
            var text = JsonSerializer.Serialize(expirations);
            context.Database.ExecuteSql($"UPDATE ExchangeOrganizationSettings SET Xml = {text} WHERE ItemID = {itemId} AND SettingsName = 'GuestUsersExpiration'");
        }
        var package = Read(db, itemId).Package;
        using var run = new ScheduledTaskRun(db);

        await run.Run(package, "SCHEDULE_TASK_GUEST_USERS_REPORT", Values(("EMAIL", "ops@acme.test"), ("ORGANIZATION_ID", itemId)), alpha, UserRole.User);
        var report = Assert.Single(run.Letters);
        Assert.Contains("gus@partner.test", report.Body);
        Assert.Contains("gia@partner.test", report.Body);

        await run.Run(package, RemoveExpiredGuestUsersTask.TaskId, Values(("EMAIL_ADDRESS_TO_NOTIFY", "ops@acme.test")), alpha, UserRole.User);
        var removed = run.Letters.Single(l => l.Subject == "Expired guest users removed");
        Assert.Contains("gia@partner.test", removed.Body);
        Assert.DoesNotContain("gus@partner.test", removed.Body);
        Assert.DoesNotContain(_m.Tenant()["users"]!.AsArray(), u => (string?)u!["mail"] == "gia@partner.test");
        Assert.Contains(_m.Tenant()["users"]!.AsArray(), u => (string?)u!["mail"] == "gus@partner.test");
    }

    [Fact]
    public async Task Mfa_is_enforced_on_the_accounts_and_the_report_lists_those_without_a_second_method()
    {
        Tenant.Locked(() =>
        {
            var ann = Tenant.Users.OfType<JsonObject>().Single(u => (string?)u["mailNickname"] == "ann");
            ann["_authentication/phoneMethods"] = JsonNode.Parse("""[ { "id": "3179e48a-750b-4051-897c-87b9720928f7", "phoneNumber": "+1 2065550100", "phoneType": "mobile" } ]""");
            return 0;
        });
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        var package = Read(db, itemId).Package;
        using var run = new ScheduledTaskRun(db);

        await run.Run(package, AutoEnforceMfaTask.TaskId, Values(("ORGANIZATION_ID", 0)), alpha, UserRole.User);
        Assert.All(_m.Tenant()["users"]!.AsArray(), u => Assert.Equal("enforced", (string?)u!["_perUserMfaState"]));

        await run.Run(package, UsersMfaReportTask.TaskId, Values(("EMAIL_ADDRESS_TO_NOTIFY", "sec@acme.test"), ("INCLUDE_MFA_REPORT", true), ("INCLUDE_MFA_REPORT_ALL_USERS", false)), alpha, UserRole.User);
        var letter = Assert.Single(run.Letters);
        Assert.Contains("ben@acme.onmicrosoft.com", letter.Body);
        Assert.DoesNotContain("ann@acme.onmicrosoft.com", letter.Body);
        var accounts = Read(db, itemId).Accounts;
        Assert.Equal((true, false), (accounts.Single(a => a.AccountName == "ann").MfaPassed, accounts.Single(a => a.AccountName == "ben").MfaPassed));
    }

    [Fact]
    public async Task The_baseline_sync_gives_the_tenant_the_organization_s_user_consent_and_keeps_its_other_grant_policies()
    {
        Tenant.Locked(() => Tenant.Data["policies/authorizationPolicy"] = JsonNode.Parse("""
            { "id": "authorizationPolicy", "defaultUserRolePermissions": { "allowedToCreateApps": true,
              "permissionGrantPoliciesAssigned": [ "ManagePermissionGrantsForSelf.microsoft-user-default-legacy", "ManagePermissionGrantsForOwnedResource.team" ] } }
            """));
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using (var scope = db.Scope(alpha, UserRole.User))
            Assert.Equal(0, ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider).UpdateOrganizationAzureSecuritySettings(itemId,
                new OrganizationAzureSecuritySettings { BaselineAutoRemediateEnabled = true, BaselineUserConsentSettings = AuthorizationPolicyUserConsent.AllowUserConsentLowImpact }));
        using var run = new ScheduledTaskRun(db);

        await run.Run(Read(db, itemId).Package, UsersMfaReportTask.TaskId, Values(("EMAIL_ADDRESS_TO_NOTIFY", "sec@acme.test"), ("INCLUDE_MFA_REPORT", false),
            ("BASELINE_POLICY_SYNC_ENABLED", true)), alpha, UserRole.User);

        var permissions = _m.Tenant()["policies/authorizationPolicy"]!["defaultUserRolePermissions"]!;
        Assert.Equal(["ManagePermissionGrantsForOwnedResource.team", "ManagePermissionGrantsForSelf.microsoft-user-default-low"],
            permissions["permissionGrantPoliciesAssigned"]!.AsArray().Select(i => (string?)i));
        Assert.True((bool)permissions["allowedToCreateApps"]!);
    }

    [Fact]
    public async Task The_audit_log_report_lists_the_period_s_records_of_the_operations_asked()
    {
        var now = DateTime.UtcNow;
        Hold("auditLogs/directoryAudits",
            $$"""{ "id": "a1", "activityDateTime": "{{now.AddHours(-2):o}}", "activityDisplayName": "Add user", "operationType": "Add", "initiatedBy": { "user": { "userPrincipalName": "ann@acme.onmicrosoft.com" } }, "targetResources": [] }""",
            $$"""{ "id": "a2", "activityDateTime": "{{now.AddHours(-1):o}}", "activityDisplayName": "Delete user", "operationType": "Delete", "initiatedBy": { "user": { "userPrincipalName": "ben@acme.onmicrosoft.com" } }, "targetResources": [] }""",
            $$"""{ "id": "a3", "activityDateTime": "{{now.AddDays(-9):o}}", "activityDisplayName": "Add user", "operationType": "Add", "initiatedBy": { "user": { "userPrincipalName": "old@acme.onmicrosoft.com" } }, "targetResources": [] }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(Read(db, itemId).Package, UnifiedAuditLogReportTask.TaskId, Values(("EMAIL_ADDRESS_TO_NOTIFY", "ops@acme.test"), ("GET_DATA_START_WITHIN_LAST_X_DAYS", 2),
            ("FILTER_BY_OPERATIONS", ""), ("FILTER_BY_KEYWORDS", ""), ("REMOVE_DUPLICATES", false)), alpha, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Contains("ann@acme.onmicrosoft.com", letter.Body);
        Assert.Contains("ben@acme.onmicrosoft.com", letter.Body);
        Assert.DoesNotContain("old@acme.onmicrosoft.com", letter.Body);
    }

    [Fact]
    public async Task The_apps_report_lists_credentials_expiring_soon_but_not_the_white_listed_or_far_ones()
    {
        var now = DateTime.UtcNow;
        Tenant.Locked(() =>
        {
            Tenant.Data["applications"] = JsonNode.Parse($$"""
                [ { "id": "{{Guid.NewGuid()}}", "appId": "{{Guid.NewGuid()}}", "displayName": "Payroll", "passwordCredentials": [ { "keyId": "{{Guid.NewGuid()}}", "displayName": "payroll key", "endDateTime": "{{now.AddDays(10):o}}" } ], "keyCredentials": [] },
                  { "id": "{{Guid.NewGuid()}}", "appId": "{{Guid.NewGuid()}}", "displayName": "Backup", "passwordCredentials": [ { "keyId": "{{Guid.NewGuid()}}", "displayName": "backup key", "endDateTime": "{{now.AddDays(-3):o}}" } ], "keyCredentials": [] },
                  { "id": "{{Guid.NewGuid()}}", "appId": "{{Guid.NewGuid()}}", "displayName": "Legacy", "passwordCredentials": [ { "keyId": "{{Guid.NewGuid()}}", "displayName": "legacy key", "endDateTime": "{{now.AddDays(5):o}}" } ], "keyCredentials": [] },
                  { "id": "{{Guid.NewGuid()}}", "appId": "{{Guid.NewGuid()}}", "displayName": "Portal", "passwordCredentials": [ { "keyId": "{{Guid.NewGuid()}}", "displayName": "portal key", "endDateTime": "{{now.AddDays(300):o}}" } ], "keyCredentials": [] } ]
                """);
            return 0;
        });
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(Read(db, itemId).Package, AzureAppsExpirationMaintenanceTask.TaskId, Values(("DAYS_TO_EXPIRE", 30), ("EMAIL_ADDRESS_TO_NOTIFY", "ops@acme.test"),
            ("WHITE_LIST", "Legacy"), ("ORGANIZATION_ITEM_ID", itemId)), alpha, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Contains("Payroll", letter.Body);
        Assert.Contains("Backup", letter.Body);
        Assert.DoesNotContain("Legacy", letter.Body);
        Assert.DoesNotContain("Portal", letter.Body);
    }

    [Fact]
    public async Task The_consent_check_makes_a_pending_request_of_a_user_only_consent_and_reminds_the_customer()
    {
        string survey = Guid.NewGuid().ToString(), admin = Guid.NewGuid().ToString(), graph = Guid.NewGuid().ToString(), other = Guid.NewGuid().ToString();
        Hold("servicePrincipals",
            $$"""{ "id": "{{graph}}", "appId": "00000003-0000-0000-c000-000000000000", "displayName": "Microsoft Graph", "appOwnerOrganizationId": "f8cdef31-a31e-4b4a-93e4-5f571e91255a" }""",
            $$"""{ "id": "{{survey}}", "appId": "{{Guid.NewGuid()}}", "displayName": "Survey Pro", "appOwnerOrganizationId": "{{other}}", "accountEnabled": true }""",
            $$"""{ "id": "{{admin}}", "appId": "{{Guid.NewGuid()}}", "displayName": "Admin Tool", "appOwnerOrganizationId": "{{other}}", "accountEnabled": true }""");
        Hold("oauth2PermissionGrants",
            $$"""{ "id": "g1", "clientId": "{{survey}}", "consentType": "Principal", "principalId": "{{_m._ann}}", "resourceId": "{{graph}}", "scope": "User.Read Mail.Read" }""",
            $$"""{ "id": "g2", "clientId": "{{admin}}", "consentType": "AllPrincipals", "resourceId": "{{graph}}", "scope": "User.Read.All" }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == alpha).Email = "alpha@acme.test";
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(Read(db, itemId).Package, AzurePendingConsentCheckTask.TaskId, Values(("ORGANIZATION_ITEM_ID", itemId)), alpha, UserRole.User);

        using var check = db.Scope(1);
        var request = Assert.Single(check.ServiceProvider.GetRequiredService<EnterpriseServerContext>().AzureAppConsentApprovalRequest.ToList());
        Assert.Equal(("Survey Pro", AzureAppConsentApprovalController.StatusPending, 1, "ann@acme.onmicrosoft.com"), (request.DisplayName, request.Status, request.ReminderCount, request.RequestingUser));
        var letter = Assert.Single(run.Letters);
        Assert.Equal("alpha@acme.test", letter.To);
        Assert.Contains("Survey Pro", letter.Body);
    }
}
