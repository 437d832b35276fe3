using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.SharePointOnline;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The SharePoint Online kinds of Microsoft 365's scheduled tasks, saved and run as the scheduled tasks page
/// does (<see cref="ScheduledTaskRun"/>) for the organization of <see cref="SharePointOnlineServiceTests"/>, whose tenant is
/// answered at Core.Server's routes (a team site with a library that ann and a group holding ben may read, 9 of 10 GB used).
/// </summary>
public class Microsoft365SharePointScheduledTasksTests
{
    private const string Site = "https://acme.sharepoint.com/sites/team", ListId = "6f1d2c3b-1a2b-4c5d-8e9f-0a1b2c3d4e5f";

    private sealed class Tenant : HttpMessageHandler
    {
        public List<string> Shortcuts { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.Segments[^1];
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            if (route == "AddOneDriveSharepointShortcut")
                Shortcuts.Add(body);
            var answer = route switch
            {
                "CreateOrganization" => """{"DistinguishedName":"OU=acme,DC=test","OrganizationId":"acme"}""",
                "GetAllSharePointOnlineSiteCollections" => $$"""[{"Url":"{{Site}}","Title":"Team"}]""",
                "GetSiteContexts" => $$"""[{"Id":"{{ListId}}","Name":"Documents","Type":"DocumentLibrary"},{"Id":"{{Guid.NewGuid()}}","Name":"Tasks","Type":"GenericList"}]""",
                "GetListUserPermissionsById" => """{"Result":[{"UserPrincipalName":"ann@acme.test","MemberType":0,"PermissionLevels":[4]},{"UserPrincipalName":"Sales","MemberType":1,"PermissionLevels":[2],"Members":[{"UserPrincipalName":"ben@acme.test","MemberType":0}]}]}""",
                "GetTenantStorageQuota" => "10",
                "GetSharePointOnlineSitesDiskSpaces" => $$"""[{"Url":"{{Site}}","DiskSpace":6},{"Url":"https://acme.sharepoint.com","DiskSpace":3}]""",
                "AddOneDriveSharepointShortcut" => "\"drive-item-" + Shortcuts.Count + "\"",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer, Encoding.UTF8, "application/json") };
        }
    }

    private static (Tenant Tenant, IDisposable Route) StandIn()
    {
        var tenant = new Tenant();
        var client = new HttpClient(tenant);
        return (tenant, ServiceProxyFactory.UseHttpClient(_ => client));
    }

    private static Dictionary<string, string> Values(params (string Id, object Value)[] values) => values.ToDictionary(v => v.Id, v => v.Value.ToString()!);

    [Fact]
    public async Task The_permissions_report_lists_each_library_s_holders_and_group_members()
    {
        var (_, route) = StandIn();
        using var _ = route;
        using var db = new EsDatabase();
        var org = SharePointOnlineServiceTests.Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(org.PackageId, "SCHEDULE_TASK_SHARE_POINT_ONLINE_PERM_REPORT", Values(("EMAIL", "ops@acme.test"), ("ORGANIZATION_ID", org.ItemId)), org.CustomerId, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Contains("Documents", letter.Body);
        Assert.DoesNotContain("Tasks", letter.Body);
        Assert.Contains("ann@acme.test", letter.Body);
        Assert.Contains("member of Sales", letter.Body);
    }

    [Fact]
    public async Task The_storage_monitor_writes_only_when_the_sites_use_the_percentage_given()
    {
        var (_, route) = StandIn();
        using var _ = route;
        using var db = new EsDatabase();
        var org = SharePointOnlineServiceTests.Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(org.PackageId, SharePointOnlineStorageMonitorTask.TaskId, Values(("ITEM_ID", 0), ("NOTIFICATION_PERCENTAGE", 95), ("EMAIL", "ops@acme.test")), org.CustomerId, UserRole.User);
        Assert.Empty(run.Letters);

        await run.Run(org.PackageId, SharePointOnlineStorageMonitorTask.TaskId, Values(("ITEM_ID", 0), ("NOTIFICATION_PERCENTAGE", 90), ("EMAIL", "ops@acme.test")), org.CustomerId, UserRole.User);
        var letter = Assert.Single(run.Letters);
        Assert.Contains("90%", letter.Body);
        Assert.Contains("Acme", letter.Body);
    }

    [Fact]
    public async Task Shortcut_repair_finds_the_users_without_the_shortcut_then_makes_it_in_their_drives()
    {
        var (tenant, route) = StandIn();
        using var _ = route;
        using var db = new EsDatabase();
        var org = SharePointOnlineServiceTests.Seed(db);
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
            scope.ServiceProvider.GetRequiredService<ISharePointOnlineController>().SetOneDriveShortcut(org.ItemId, Site, Guid.Parse(ListId), "Documents", "Team files");
        using var run = new ScheduledTaskRun(db);

        await run.Run(org.PackageId, RepairOneDriveShortcutsTask.TaskId, Values(("EMAIL", "ops@acme.test"), ("FIND_ERRORS_ONLY", true), ("ORGANIZATION_ID", org.ItemId)), org.CustomerId, UserRole.User);
        Assert.Contains("ben@acme.test", Assert.Single(run.Letters).Body);
        Assert.Empty(tenant.Shortcuts);

        await run.Run(org.PackageId, RepairOneDriveShortcutsTask.TaskId, Values(("EMAIL", "ops@acme.test"), ("FIND_ERRORS_ONLY", false), ("ORGANIZATION_ID", org.ItemId)), org.CustomerId, UserRole.User);
        Assert.Equal(2, tenant.Shortcuts.Count);
        Assert.Contains("repaired", run.Letters.Single(l => l.Subject == "OneDrive shortcuts repaired").Body);
        using var check = db.Scope(1);
        Assert.Equal(2, check.ServiceProvider.GetRequiredService<EnterpriseServerContext>().SharepointOnlineOneDriveShortcutUsers.Count(u => u.DriveItemId != null));
    }
}
