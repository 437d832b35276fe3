using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled task kinds of cloud folders, Exchange and Exchange Online, each saved and run as the schedules pages do
/// (<see cref="ScheduledTaskRun"/>) as the space's owner, its letter read from the test's SMTP listener: cloud folders on the
/// file server of <see cref="CloudFoldersServiceTests"/>, Exchange Online at Core.Server's routes of the tenant.
/// </summary>
[Collection("PowerShell module path")]
public class CloudFoldersExchangeTasksTests
{
    /// <summary>Organization acme with its cloud folders "Projects" (1 MB, over: the file server says 3 MB are used) and "Docs" (100 MB, shared with ann).</summary>
    private static (UserRolesServiceTests.Org Org, CloudFoldersServiceTests.FileServer Host, IDisposable Route) CloudFolders(EsDatabase db)
    {
        var org = CloudFoldersServiceTests.Seed(db);
        var host = new CloudFoldersServiceTests.FileServer();
        var client = new HttpClient(host);
        var route = ServiceProxyFactory.UseHttpClient(url => url.Contains("fs01") ? client : null);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var folders = scope.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>();
        Assert.True(folders.CreateEnterpriseFolder(org.ItemId, "Projects", 1, QuotaType.Hard, false, "").IsSuccess);
        Assert.True(folders.CreateEnterpriseFolder(org.ItemId, "Docs", 100, QuotaType.Hard, false, "").IsSuccess);
        var docs = folders.GetEnterpriseFolderPermissions(org.ItemId, "Docs");
        docs.Permissions = [new ESPermission { Account = "ann", Access = "Read-Only" }];
        Assert.True(folders.SetEnterpriseFolderPermissionSettings(org.ItemId, "Docs", docs).IsSuccess);
        return (org, host, route);
    }

    [Fact]
    public async Task The_overage_report_lists_the_folder_over_its_quota_and_an_unknown_organization_is_a_warning()
    {
        using var db = new EsDatabase();
        var (org, _, route) = CloudFolders(db);
        using var _ = route;
        using var run = new ScheduledTaskRun(db);

        await run.Run(org.PackageId, "SCHEDULE_TASK_CLOUD_FOLDERS_OVERAGE_REPORT",
            new Dictionary<string, string> { ["EMAIL"] = "boss@acme.test", ["INCLUDE_SHARED_FOLDERS"] = "true", ["INCLUDE_PERSONAL_FOLDERS"] = "false", ["ORGANIZATION_ID"] = "" },
            org.CustomerId, UserRole.User);
        var letter = Assert.Single(run.Letters);
        Assert.Equal("boss@acme.test", letter.To);
        Assert.Contains("Projects", letter.Body);
        Assert.DoesNotContain("Docs", letter.Body);

        await run.Run(org.PackageId, "SCHEDULE_TASK_CLOUD_FOLDERS_OVERAGE_REPORT",
            new Dictionary<string, string> { ["EMAIL"] = "boss@acme.test", ["INCLUDE_SHARED_FOLDERS"] = "true", ["ORGANIZATION_ID"] = "nowhere" }, org.CustomerId, UserRole.User);
        Assert.Contains("The organization nowhere is not one of the space's organizations", run.Log("SCHEDULE_TASK_CLOUD_FOLDERS_OVERAGE_REPORT"));
    }

    [Fact]
    public async Task The_files_checkup_fixes_the_permissions_and_reports_the_long_paths_of_each_folder()
    {
        using var db = new EsDatabase();
        var (org, host, route) = CloudFolders(db);
        using var _ = route;
        using var run = new ScheduledTaskRun(db);
        var rulesBefore = host.Calls.Count(c => c.Route == "SetFolderWebDavRules");

        await run.Run(org.PackageId, CloudFilesCheckupReportTask.TaskId, new Dictionary<string, string>
        {
            ["EMAIL"] = "boss@acme.test", ["MAX_DEFINED_LENGTH"] = "255", ["ORGANIZATION_ITEM_ID"] = $"{org.ItemId}", ["SEND_GLOBAL_REPORT"] = "true", ["FIX_AUDIT_PERMISSIONS"] = "true",
        }, org.CustomerId, UserRole.User);

        Assert.Equal(2, host.Calls.Count(c => c.Route == "SetFolderWebDavRules") - rulesBefore);
        Assert.Contains(host.Calls, c => c.Route == "FindErrorsInFolder" && c.Body.Contains("255") && c.Body.Contains("Docs"));
        var letter = Assert.Single(run.Letters);
        Assert.Contains("The path is 300 characters long", letter.Body);
        Assert.Contains("Projects", letter.Body);
    }

    [Fact]
    public async Task The_repair_writes_missing_WebDAV_rules_again_and_drops_a_drive_map_without_folder_unless_only_finding()
    {
        using var db = new EsDatabase();
        var (org, host, route) = CloudFolders(db);
        using var _ = route;
        // The organization's directory, whose drive maps GPO holds a map of no folder.
        var folder = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid());
        await using var core = await OrganizationDirectoryTests.StartDirectory(db, org, folder);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            ServiceProxyFactory.GetServiceProxy<TalleRex.Core.Server.Client.OrganizationsProxy>(context, context.ServiceItems.Single(i => i.ItemID == org.ItemId).ServiceID!.Value)
                .CreateMappedDrive("acme", "Z", "Old", @"C:\CloudFolders\acme\Old");
        }
        using var run = new ScheduledTaskRun(db);
        var rulesBefore = host.Calls.Count(c => c.Route == "SetFolderWebDavRules");

        await run.Run(org.PackageId, RepairCloudFoldersTask.TaskId, new Dictionary<string, string> { ["EMAIL"] = "boss@acme.test", ["FIND_ERRORS_ONLY"] = "true" }, org.CustomerId, UserRole.User);
        Assert.Equal(rulesBefore, host.Calls.Count(c => c.Route == "SetFolderWebDavRules"));
        Assert.Contains("Found", run.Letters.Single().Body);

        await run.Run(org.PackageId, RepairCloudFoldersTask.TaskId, new Dictionary<string, string> { ["EMAIL"] = "boss@acme.test", ["FIND_ERRORS_ONLY"] = "false" }, org.CustomerId, UserRole.User);
        // Only Docs has permissions, so only its rules are missing; the map of no folder goes.
        Assert.Contains(host.Calls.Skip(rulesBefore), c => c.Route == "SetFolderWebDavRules" && c.Body.Contains("Docs"));
        Assert.Contains(run.Letters, l => l.Body.Contains("Repaired") && l.Body.Contains("Z:"));
        Assert.DoesNotContain(@"CloudFolders\acme\Old", string.Concat(Directory.GetFiles(Path.Combine(folder, "SYSVOL"), "Drives.xml", SearchOption.AllDirectories).Select(File.ReadAllText)));
    }

    [Fact]
    public async Task The_Exchange_distribution_lists_report_attaches_the_organization_s_lists()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var name in new[] { "sales", "support" })
                context.ExchangeAccounts.Add(new ExchangeAccountsEntity
                {
                    ItemID = org.ItemId, AccountType = (int)ExchangeAccountType.DistributionList, AccountName = name, DisplayName = name.ToUpperInvariant(),
                    PrimaryEmailAddress = $"{name}@acme.test", CreatedDate = DateTime.UtcNow,
                });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(org.PackageId, "SCHEDULE_TASK_EXCHANGE_DISTRIBUTION_LISTS_REPORT",
            new Dictionary<string, string> { ["EMAIL"] = "boss@acme.test", ["ORGANIZATION_ID"] = "acme", ["REMOVE_SCHEDULE_AFTER_EXECUTION"] = "false" }, org.CustomerId, UserRole.User);

        var message = Assert.Single(run.Smtp.ReceivedEmail);
        var csv = message.MessageParts.Last().BodyData;
        Assert.Contains("sales@acme.test", csv);
        Assert.Contains("support@acme.test", csv);
        Assert.Contains("acme-distribution-lists.csv", message.MessageParts.First().BodyData);
    }

    /// <summary>
    /// The tenant of <see cref="ExchangeOnlineServiceTests"/>'s organization at Core.Server's "MicrosoftOnlineServices/*" routes: groups Team
    /// (member ben) and Empty (managed by ann, no member), security group Admins, mailboxes ann (95% of 100 MB) and ben (shared, 10%).
    /// </summary>
    private sealed class Tenant : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.AbsolutePath.Split('/').Last();
            var sent = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            Calls.Add((route, sent));
            var body = route switch
            {
                "CreateOrganization" => "{\"DistinguishedName\":\"OU=acme,DC=test\",\"OrganizationId\":\"acme\"}",
                "GetExchangeOnlineDistributionGroups" => "[{\"Name\":\"Team\",\"DisplayName\":\"Team\",\"EmailAddress\":\"team@acme.test\"},{\"Name\":\"Empty\",\"DisplayName\":\"Empty\",\"EmailAddress\":\"empty@acme.test\"}]",
                "GetMailEnabledSecurityGroups" => "[{\"Name\":\"Admins\",\"DisplayName\":\"Admins\",\"EmailAddress\":\"admins@acme.test\"}]",
                "GetDistributionGroupGeneralSettings" when sent.Contains("empty@acme.test") =>
                    "{\"Name\":\"Empty\",\"EmailAddress\":\"empty@acme.test\",\"Members\":[],\"ManagedBy\":[{\"PrimaryEmailAddress\":\"ann@acme.test\"}]}",
                "GetDistributionGroupGeneralSettings" => "{\"Name\":\"Team\",\"EmailAddress\":\"team@acme.test\",\"Members\":[{\"PrimaryEmailAddress\":\"ben@acme.test\"}],\"ManagedBy\":[]}",
                "GetExchangeOnlineMailBoxes" => "[{\"UserPrincipalName\":\"ann@acme.test\",\"PrimarySmtpAddress\":\"ann@acme.test\",\"DisplayName\":\"Ann Lee\",\"LimitSizeInBytes\":104857600}," +
                                                "{\"UserPrincipalName\":\"ben@acme.test\",\"PrimarySmtpAddress\":\"ben@acme.test\",\"DisplayName\":\"Ben Ray\",\"LimitSizeInBytes\":104857600,\"RecipientTypeDetails\":\"SharedMailbox\"}]",
                "GetMailboxStorageUsageDetailedV2" when sent.Contains("ann@acme.test") => "{\"MailboxName\":\"ann@acme.test\",\"LimitSizeInBytes\":104857600,\"TotalSizeInBytes\":99614720}",
                "GetMailboxStorageUsageDetailedV2" => "{\"MailboxName\":\"ben@acme.test\",\"LimitSizeInBytes\":104857600,\"TotalSizeInBytes\":10485760}",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private static async Task<(ScheduledTaskRun Run, Tenant Tenant)> RunOnline(EsDatabase db, string taskId, Dictionary<string, string> parameters,
        Action<OrganizationGeneralSettings>? settings = null)
    {
        var tenant = new Tenant();
        var client = new HttpClient(tenant);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        var org = ExchangeOnlineServiceTests.Seed(db);
        int packageId;
        using (var scope = db.Scope(1))
            packageId = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ServiceItems.Single(i => i.ItemID == org.ItemId).PackageID ?? 0;
        if (settings != null)
        {
            using var scope = db.Scope(1);
            var orgs = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
            var general = orgs.GetOrganizationGeneralSettings(org.ItemId);
            settings(general);
            orgs.UpdateOrganizationGeneralSettings(org.ItemId, general);
        }
        var run = new ScheduledTaskRun(db);
        await run.Run(packageId, taskId, parameters.ToDictionary(p => p.Key, p => p.Value.Replace("{itemId}", $"{org.ItemId}")), org.CustomerId, UserRole.User);
        return (run, tenant);
    }

    [Fact]
    public async Task The_Exchange_Online_distribution_lists_report_lists_each_group_with_its_members()
    {
        using var db = new EsDatabase();
        var (run, _) = await RunOnline(db, "SCHEDULE_TASK_EXCHANGEONLINE_DISTRIBUTION_LISTS_REPORT", new() { ["EMAIL"] = "boss@acme.test", ["ORGANIZATION_ID"] = "acme" });
        using var _ = run;
        var body = Assert.Single(run.Letters).Body;
        Assert.Contains("team@acme.test", body);
        Assert.Contains("ben@acme.test", body);
        Assert.Contains("empty@acme.test", body);
    }

    [Fact]
    public async Task The_mail_enabled_security_groups_report_lists_the_tenant_s_security_groups()
    {
        using var db = new EsDatabase();
        var (run, _) = await RunOnline(db, "SCHEDULE_TASK_EXCHANGEONLINE_MESG_REPORT", new() { ["EMAIL"] = "boss@acme.test", ["ORGANIZATION_ID"] = "acme" });
        using var _ = run;
        var body = Assert.Single(run.Letters).Body;
        Assert.Contains("admins@acme.test", body);
        Assert.DoesNotContain("team@acme.test", body);
    }

    [Fact]
    public async Task The_empty_distribution_lists_report_makes_an_empty_group_s_manager_its_member_and_tells_the_customer_and_the_manager()
    {
        using var db = new EsDatabase();
        var (run, tenant) = await RunOnline(db, EmptyDistributionListsReportTask.TaskId,
            new() { ["ORGANIZATION_ITEM_ID"] = "{itemId}", ["EMAIL_ADDRESS_TO_NOTIFY"] = "boss@acme.test", ["ASSIGN_MANAGER_AS_MEMBER"] = "true" },
            s => (s.NotifyAboutEmptyDistributionListsEnabled, s.NotifyAboutEmptyDistributionListsEmailAddressToNotify, s.SendEmptyDistributionListsNotificationToGroupManager) = (true, "it@acme.test", true));
        using var _ = run;
        Assert.Equal(["ann@acme.test", "ann@acme.test", "boss@acme.test", "it@acme.test"], run.Letters.Select(l => l.To).Order().ToArray());
        Assert.Contains("empty@acme.test", run.Letters.Single(l => l.To == "it@acme.test").Body);
        var body = run.Letters.Single(l => l.To == "boss@acme.test").Body;
        Assert.Contains("empty@acme.test", body);
        Assert.DoesNotContain("team@acme.test", body);
        Assert.Contains(tenant.Calls, c => c.Route == "UpdateDistributionGroupMembers" && c.Body.Contains("empty@acme.test") && c.Body.Contains("ann@acme.test"));
    }

    [Fact]
    public async Task The_mailboxes_space_report_lists_the_mailbox_over_the_threshold()
    {
        using var db = new EsDatabase();
        var (run, _) = await RunOnline(db, MailboxesSpaceReportTask.TaskId, new() { ["EMAIL_ADDRESS_TO_NOTIFY"] = "boss@acme.test", ["USAGE_THRESHOLD"] = "90", ["INCLUDE_ALL_MAILBOXES"] = "false" });
        using var _ = run;
        var body = Assert.Single(run.Letters).Body;
        Assert.Contains("ann@acme.test", body);
        Assert.DoesNotContain("ben@acme.test", body);
    }

    [Fact]
    public async Task The_mailbox_accounts_maintenance_disables_a_shared_mailbox_s_account_and_gives_it_the_shared_type()
    {
        using var db = new EsDatabase();
        var (run, tenant) = await RunOnline(db, MailboxAccountsMaintenanceTask.TaskId, new()
        {
            ["TEST_MODE"] = "false", ["ORGANIZATION_ID"] = "0", ["EMAIL_ADDRESS_TO_NOTIFY"] = "boss@acme.test", ["DISABLE_SHARED_MAILBOXES"] = "true", ["CHANGE_ACCOUNT_TYPE"] = "true",
        });
        using var _ = run;
        Assert.Contains("ben@acme.test", Assert.Single(run.Letters).Body);
        Assert.DoesNotContain("ann@acme.test", run.Letters.Single().Body);
        Assert.Contains(tenant.Calls, c => c.Route == "SetMailboxType" && c.Body.Contains("ben@acme.test"));
        using var scope = db.Scope(1);
        var ben = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.AccountName == "ben");
        Assert.Equal((true, (int)ExchangeAccountType.SharedMailbox), (ben.DisabledByCustomer == true, ben.AccountType));
    }

    [Fact]
    public async Task Removing_archives_takes_the_empty_one_and_keeps_the_other_and_test_mode_keeps_both()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        var folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllBytes(Path.Combine(folder, "empty.pst"), []);
        File.WriteAllBytes(Path.Combine(folder, "full.pst"), [1, 2, 3]);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var name in new[] { "empty.pst", "full.pst" })
                context.ExchangeAccountsArchives.Add(new ExchangeAccountsArchivesEntity { AccountID = org.Ann, Name = name, ArchivePath = Path.Combine(folder, name), Date = DateTime.Now.AddDays(-1) });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);
        var parameters = new Dictionary<string, string> { ["TEST_MODE"] = "true", ["ORGANIZATION_ID"] = $"{org.ItemId}", ["EMAIL_ADDRESS_TO_NOTIFY"] = "boss@acme.test", ["REMOVE_EMPTY_ARCHIVES"] = "true" };

        await run.Run(org.PackageId, RemoveArchivesTask.TaskId, parameters, org.CustomerId, UserRole.User);
        Assert.True(File.Exists(Path.Combine(folder, "empty.pst")));
        Assert.Contains("empty.pst", run.Letters.Single().Body);

        parameters["TEST_MODE"] = "false";
        await run.Run(org.PackageId, RemoveArchivesTask.TaskId, parameters, org.CustomerId, UserRole.User);
        Assert.False(File.Exists(Path.Combine(folder, "empty.pst")));
        Assert.True(File.Exists(Path.Combine(folder, "full.pst")));
        using var scope = db.Scope(1);
        Assert.Equal(["full.pst"], scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccountsArchives.Select(a => a.Name).ToArray());
        Directory.Delete(folder, true);
    }
}
