using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The security and report jobs of Microsoft 365 from the es* client through the Enterprise Server and Core.Server's
/// Microsoft Online provider to the stand-in of Microsoft's cloud (MicrosoftCloudStandInTests' set-up), over data that
/// the tests put in the stand-in's tenant: Defender's incidents of the tenant's alerts, Secure Score from its control
/// profiles, audit log queries, sign-in logs, the usage report and a device's Defender for Endpoint findings.
/// </summary>
// Core.Server's address map (MicrosoftCloudAddresses) is one for the process: the classes that start a stand-in take turns.
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudSecurityTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _stand = new();
    private static readonly string Today = DateTime.UtcNow.ToString("yyyy-MM-dd");

    public Task InitializeAsync() => _stand.InitializeAsync();
    public Task DisposeAsync() => _stand.DisposeAsync();

    /// <summary>Adds Graph objects to a collection of the stand-in's tenant.</summary>
    private void Hold(string collection, params string[] objects)
    {
        var tenant = _stand.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Locked(() => { foreach (var o in objects) tenant.Collection(collection).Add(JsonNode.Parse(o)); return 0; });
    }

    private static string Ago(int hours) => DateTime.UtcNow.AddHours(-hours).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

    [Fact]
    public async Task Two_open_alerts_are_counted_by_severity_as_unresolved_incidents_on_the_security_widget()
    {
        Hold("security/alerts_v2",
            $$"""{ "id": "da1", "incidentId": "101", "title": "Suspicious sign-in", "severity": "high", "status": "new", "serviceSource": "microsoftDefenderForIdentity", "createdDateTime": "{{Ago(5)}}" }""",
            $$"""{ "id": "da2", "incidentId": "102", "title": "Malware found", "severity": "medium", "status": "inProgress", "serviceSource": "microsoftDefenderForEndpoint", "createdDateTime": "{{Ago(3)}}" }""",
            $$"""{ "id": "da3", "incidentId": "103", "title": "Old phish", "severity": "high", "status": "resolved", "serviceSource": "microsoftDefenderForOffice365", "createdDateTime": "{{Ago(30)}}" }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var packageId = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value;

        var counts = await MicrosoftCloudStandInTests.Online(scope, alpha).GetMicrosoftDefenderIncidentsCountAsync(packageId, itemId);

        Assert.NotNull(counts);
        Assert.Equal((2, 1, 1, 0), (counts!.UnresolvedCount, counts.HighSeverityCount, counts.MediumSeverityCount, counts.LowSeverityCount));
    }

    [Fact]
    public async Task The_secure_score_widget_shows_last_month_s_end_from_the_controls_that_the_tenant_had_resolved_by_then()
    {
        Hold("security/secureScoreControlProfiles",
            $$"""{ "id": "AdminMFAV2", "title": "Require MFA for administrative roles", "controlCategory": "Identity", "maxScore": 10, "controlStateUpdates": [ { "state": "ThirdParty", "updatedDateTime": "{{Ago(24 * 60)}}" } ] }""",
            """{ "id": "BlockLegacyAuthentication", "title": "Enable policy to block legacy authentication", "controlCategory": "Identity", "maxScore": 8, "controlStateUpdates": [] }""",
            $$"""{ "id": "DLPEnabled", "title": "Turn on data loss prevention", "controlCategory": "Data", "maxScore": 5, "controlStateUpdates": [ { "state": "Reviewed", "updatedDateTime": "{{Ago(1)}}" } ] }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        // The snapshot signs in with the panel's own application: here the tenant's (no partner refresh token).
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        foreach (var property in context.ServiceProperties.Where(p => p.PropertyName!.StartsWith("TalleRexTenantApplication")).ToList())
            context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = property.ServiceID, PropertyName = property.PropertyName!.Replace("TenantApplication", "Application"), PropertyValue = property.PropertyValue });
        context.SaveChanges();

        var scores = await MicrosoftCloudStandInTests.Online(scope, alpha).GetSecurityScoresForWidgetAsync(itemId);

        // The data loss control was resolved an hour ago: it counts on today's score only, not on the month's end.
        var monthEnd = DateTime.UtcNow.Date.AddDays(-DateTime.UtcNow.Day);
        Assert.Equal((monthEnd, 10d, 23d), (scores.SecureScore.DateCreated.Date, scores.SecureScore.Score, scores.SecureScore.MaxScore));
        Assert.Equal((10d, 18d), (scores.IdentityScore.Score, scores.IdentityScore.MaxScore));
        Assert.Equal(Math.Round(10 * 100 / 23d, 2), scores.ComparisonScore);
    }

    [Fact]
    public async Task An_audit_log_query_runs_over_the_tenant_s_directory_audits_and_sign_ins_of_its_period()
    {
        Hold("auditLogs/directoryAudits",
            $$"""{ "id": "a1", "activityDateTime": "{{Ago(2)}}", "activityDisplayName": "Add user", "category": "UserManagement", "initiatedBy": { "user": { "userPrincipalName": "ann@acme.onmicrosoft.com" } }, "targetResources": [ { "id": "u-new" } ] }""",
            $$"""{ "id": "a2", "activityDateTime": "{{Ago(1)}}", "activityDisplayName": "Update user", "category": "UserManagement", "initiatedBy": { "user": { "userPrincipalName": "ben@acme.onmicrosoft.com" } }, "targetResources": [ { "id": "u-new" } ] }""",
            $$"""{ "id": "a0", "activityDateTime": "{{Ago(24 * 40)}}", "activityDisplayName": "Delete user", "category": "UserManagement" }""");
        Hold("auditLogs/signIns",
            $$"""{ "id": "s1", "createdDateTime": "{{Ago(3)}}", "userPrincipalName": "ann@acme.onmicrosoft.com", "appDisplayName": "Microsoft Teams", "status": { "errorCode": 50126 } }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        var query = await online.StartTenantAuditLogQueryAsync(itemId, DateTime.UtcNow.AddDays(-7), null, [], [], [], [], "");
        Assert.Equal("notStarted", query.Status);
        Assert.Equal("succeeded", (await online.GetTenantAuditLogQueryStatusAsync(itemId, query.Id)).Status);
        var first = await online.GetTenantAuditLogQueryRecordsPageAsync(itemId, query.Id, 2, null);
        var rest = await online.GetTenantAuditLogQueryRecordsPageAsync(itemId, query.Id, 2, first.NextPageToken);

        Assert.Equal(new[] { "UserLoginFailed", "Add user", "Update user" }, first.Records.Concat(rest.Records).Select(r => r.Operation));
        Assert.Null(rest.NextPageToken);
    }

    [Fact]
    public async Task A_user_s_sign_in_logs_hold_their_interactive_sign_ins_of_the_days_asked_and_the_tenant_s_search_the_kind_asked()
    {
        Hold("auditLogs/signIns",
            $$"""{ "id": "s1", "createdDateTime": "{{Ago(2)}}", "userPrincipalName": "ann@acme.onmicrosoft.com", "appDisplayName": "Microsoft Teams", "signInEventTypes": [ "interactiveUser" ], "status": { "errorCode": 0 } }""",
            $$"""{ "id": "s2", "createdDateTime": "{{Ago(1)}}", "userPrincipalName": "ann@acme.onmicrosoft.com", "appDisplayName": "Outlook", "signInEventTypes": [ "nonInteractiveUser" ], "status": { "errorCode": 0 } }""",
            $$"""{ "id": "s3", "createdDateTime": "{{Ago(24 * 10)}}", "userPrincipalName": "ann@acme.onmicrosoft.com", "appDisplayName": "Outlook", "signInEventTypes": [ "interactiveUser" ], "status": { "errorCode": 0 } }""",
            $$"""{ "id": "s4", "createdDateTime": "{{Ago(1)}}", "userPrincipalName": "ben@acme.onmicrosoft.com", "appDisplayName": "Outlook", "signInEventTypes": [ "interactiveUser" ], "status": { "errorCode": 0 } }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);

        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        // A user's log: the interactive sign-ins of the days asked (Graph lists the non-interactive ones only when asked).
        Assert.Equal(new[] { "s1" }, (await online.GetUserSignInLogsAsync(itemId, "ann@acme.onmicrosoft.com", 7)).Select(l => l.Id));
        var nonInteractive = await online.GetTenantSignInLogsPageAsync(itemId, DateTime.UtcNow.AddDays(-7), null, null, null, null, "success", ["nonInteractiveUser"], 50, null);
        Assert.Equal(new[] { "s2" }, nonInteractive.Items.Select(l => l.Id));
    }

    [Fact]
    public async Task The_active_user_report_gives_each_user_s_licences_and_last_activity_and_refuses_an_unknown_period()
    {
        Hold("auditLogs/signIns",
            $$"""{ "id": "s1", "createdDateTime": "{{Ago(30)}}", "userPrincipalName": "ann@acme.onmicrosoft.com", "appDisplayName": "Office 365 Exchange Online", "status": { "errorCode": 0 } }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);
        var tenant = _stand.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Locked(() => tenant.Users[0]!["assignedLicenses"] = JsonNode.Parse("""[ { "skuId": "6fd2c87f-b296-42f0-b197-1e91e994b900", "disabledPlans": [] } ]"""));

        var csv = (await online.GetTenantOffice365ActiveUserDetailAsync(itemId, "D7")).Split('\n').Select(l => l.Trim().Split(',')).ToList();

        var header = csv[0].ToList();
        var ann = csv.Single(l => l.Length > 1 && l[1] == "ann@acme.onmicrosoft.com");
        var ben = csv.Single(l => l.Length > 1 && l[1] == "ben@acme.onmicrosoft.com");
        Assert.Equal(("True", DateTime.UtcNow.AddHours(-30).ToString("yyyy-MM-dd"), "ENTERPRISEPACK"),
            (ann[header.IndexOf("Has Exchange License")], ann[header.IndexOf("Exchange Last Activity Date")], ann[header.IndexOf("Assigned Products")]));
        Assert.Equal(("False", ""), (ben[header.IndexOf("Has Exchange License")], ben[header.IndexOf("Exchange Last Activity Date")]));
        var refused = await Assert.ThrowsAnyAsync<Exception>(() => online.GetTenantOffice365ActiveUserDetailAsync(itemId, "D5"));
        Assert.Contains("Invalid period", refused.ToString());
    }

    [Fact]
    public async Task A_device_s_defender_tabs_list_the_cves_of_its_outdated_software_and_one_update_per_product()
    {
        Guid pc1 = Guid.NewGuid(), pc2 = Guid.NewGuid();
        Hold("securityCenter/machines",
            $$"""{ "id": "m1", "computerDnsName": "pc-1", "aadDeviceId": "{{pc1}}", "onboardingStatus": "Onboarded", "_software": [ { "vendor": "google", "name": "chrome", "version": "119.0.6045.105" }, { "vendor": "igor_pavlov", "name": "7-zip", "version": "24.8" } ] }""",
            $$"""{ "id": "m2", "computerDnsName": "pc-2", "aadDeviceId": "{{pc2}}", "onboardingStatus": "Onboarded", "_software": [ { "vendor": "google", "name": "chrome", "version": "120.0.6099.71" } ] }""");
        Hold("securityCenter/vulnerabilities",
            """{ "id": "CVE-2023-6345", "description": "Integer overflow in Skia", "severity": "High", "cvssV3": 9.6, "publishedOn": "2023-11-29T00:00:00Z", "_products": [ { "vendor": "google", "name": "chrome", "fixedVersion": "119.0.6045.199" } ] }""",
            """{ "id": "CVE-2023-7024", "description": "Heap overflow in WebRTC", "severity": "High", "cvssV3": 8.8, "publishedOn": "2023-12-20T00:00:00Z", "_products": [ { "vendor": "google", "name": "chrome", "fixedVersion": "120.0.6099.129" } ] }""",
            """{ "id": "CVE-2024-11477", "description": "Zstandard decompression flaw", "severity": "High", "cvssV3": 7.8, "publishedOn": "2024-11-22T00:00:00Z", "_products": [ { "vendor": "igor_pavlov", "name": "7-zip", "fixedVersion": "24.7" } ] }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        int Device(string name, Guid? aadDeviceId)
        {
            var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = name, FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
                AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = itemId, LastHeartbeat = DateTime.UtcNow };
            context.Add(device);
            context.SaveChanges();
            context.Add(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid, Info = "{}", AgentVersion = "", AzureAdId = aadDeviceId });
            context.SaveChanges();
            return device.ID;
        }
        var (first, second, unjoined) = (Device("PC-1", pc1), Device("PC-2", pc2), Device("PC-3", null));
        var agent = new ProxyProvider(new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) },
            scope.ServiceProvider).WindowsAgent;

        // PC-1's Chrome is below both fixes, PC-2's only below the later one; 7-Zip 24.8 is past its fix.
        Assert.Equal(new[] { "CVE-2023-6345", "CVE-2023-7024" }, (await agent.GetDeviceDefenderVulnerabilitiesAsync(first)).Select(v => v.Name).Order());
        Assert.Equal(new[] { "CVE-2023-7024" }, (await agent.GetDeviceDefenderVulnerabilitiesAsync(second)).Select(v => v.Name));
        var update = Assert.Single(await agent.GetDeviceDefenderRecommendationsAsync(first));
        Assert.Equal(("Update Google Chrome", 2L, "Chrome", "google", "Update"), (update.RecommendationName, update.Weaknesses, update.RelatedComponent, update.Vendor, update.RemediationType));
        Assert.Empty(await agent.GetDeviceDefenderRecommendationsAsync(unjoined));
    }

    [Fact]
    public async Task A_device_s_general_tab_counts_the_findings_on_its_defender_machine()
    {
        var pc = Guid.NewGuid();
        Hold("securityCenter/machines", $$"""{ "id": "m1", "computerDnsName": "pc-1", "aadDeviceId": "{{pc}}", "criticalityLevel": 1, "_software": [ { "vendor": "google", "name": "chrome", "version": "119.0.6045.105" } ] }""");
        Hold("securityCenter/vulnerabilities",
            """{ "id": "CVE-2023-6345", "severity": "High", "_products": [ { "vendor": "google", "name": "chrome", "fixedVersion": "119.0.6045.199" } ] }""",
            """{ "id": "CVE-2023-7024", "severity": "Medium", "_products": [ { "vendor": "google", "name": "chrome", "fixedVersion": "120.0.6099.129" } ] }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "PC-1", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
            AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = itemId, LastHeartbeat = DateTime.UtcNow };
        context.Add(device);
        context.SaveChanges();
        context.Add(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid, Info = "{}", AgentVersion = "", AzureAdId = pc });
        context.SaveChanges();
        var agent = new ProxyProvider(new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) },
            scope.ServiceProvider).WindowsAgent;

        var stats = await agent.GetDeviceDefenderStatsAsync(device.ID);
        Assert.Equal((1, 2, "High", (TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderCriticalityLevel?)TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderCriticalityLevel.High), (stats.RecommendationsCount, stats.WeaknessesCount, stats.ExposureLevel, stats.CriticalityLevel));
    }

    [Fact]
    public async Task A_migrating_device_is_offboarded_from_defender_and_its_migration_log_tells_so()
    {
        var aadDeviceId = Guid.NewGuid();
        Hold("securityCenter/machines", $$"""{ "id": "m1", "computerDnsName": "pc-1", "aadDeviceId": "{{aadDeviceId}}", "healthStatus": "Active", "onboardingStatus": "Onboarded" }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "PC-1", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
            AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = itemId, LastHeartbeat = DateTime.UtcNow };
        context.Add(device);
        context.SaveChanges();
        context.Add(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid, Info = "{}", AgentVersion = "", AzureAdId = aadDeviceId });
        context.SaveChanges();
        var agent = new ProxyProvider(new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) },
            scope.ServiceProvider).WindowsAgent;
        Assert.True(await agent.EnableAzureAdMigrationAsync(device.ID));
        var tenant = _stand.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        string? Health() => tenant.Locked(() => (string?)tenant.Find("securityCenter/machines", "m1")!["healthStatus"]);

        await agent.OffboardMdeDeviceAsync(device.Guid, itemId);
        // The provider sends the offboarding without waiting for it.
        for (var i = 0; i < 50 && Health() != "Inactive"; i++)
            await Task.Delay(100);

        Assert.Equal("Inactive", Health());
        context.ChangeTracker.Clear();
        Assert.Equal("Device offboarded from Defender for Endpoint.", context.DeviceAzureAdMigrationLog.Where(l => l.DeviceId == device.ID).OrderBy(l => l.Id).ToList()
            .Select(l => l.Description).Single(d => d.Contains("Defender")));
    }

    [Fact]
    public async Task Risky_sign_ins_and_risk_detections_are_those_of_the_organization_s_users()
    {
        var stranger = Guid.NewGuid().ToString();
        Hold("auditLogs/signIns",
            $$"""{ "id": "r1", "createdDateTime": "{{Ago(2)}}", "userId": "{{_stand._ann}}", "userPrincipalName": "ann@acme.onmicrosoft.com", "riskState": "atRisk", "signInEventTypes": [ "interactiveUser" ] }""",
            $$"""{ "id": "r2", "createdDateTime": "{{Ago(2)}}", "userId": "{{stranger}}", "userPrincipalName": "eve@other.test", "riskState": "atRisk", "signInEventTypes": [ "interactiveUser" ] }""");
        Hold("identityProtection/riskDetections",
            $$"""{ "id": "d1", "detectedDateTime": "{{Ago(3)}}", "activityDateTime": "{{Ago(3)}}", "userId": "{{_stand._ben}}", "userPrincipalName": "ben@acme.onmicrosoft.com", "riskState": "atRisk", "riskLevel": "high" }""",
            $$"""{ "id": "d2", "detectedDateTime": "{{Ago(3)}}", "activityDateTime": "{{Ago(3)}}", "userId": "{{stranger}}", "userPrincipalName": "eve@other.test", "riskState": "atRisk", "riskLevel": "high" }""");
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);

        // The provider reads the risks of the users it is given: the organization's accounts in the tenant.
        var signIns = await online.GetRiskySignInsAsync(itemId, 7, [TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskySignInRiskState.atRisk]);
        Assert.Equal(new[] { "ann@acme.onmicrosoft.com" }, signIns.Select(s => s.UserPrincipalName));
        Assert.Equal(new[] { "ben@acme.onmicrosoft.com" }, (await online.GetRiskDetectionsAsync(itemId, 7)).Select(d => d.UserPrincipalName));
        // No day count: the users' clause alone opens the filter.
        Assert.Equal(new[] { "ben@acme.onmicrosoft.com" }, (await online.GetRiskDetectionsAsync(itemId, null)).Select(d => d.UserPrincipalName));
    }
}
