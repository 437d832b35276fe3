using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled task kinds of "Hosting and servers" that need no provider host, each saved and run as the
/// add-schedule page and "run now" do (<see cref="ScheduledTaskRun"/>), their letters and changes read back.
/// </summary>
public class HostingAndServersScheduledTasksTests
{
    /// <summary>A space of the administrator's (where the administrator's kinds are scheduled) and customer alpha's, with e-mail.</summary>
    private static (int AdminSpace, int Alpha, int AlphaSpace) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1, Email = "alpha@tallerex.test", FirstName = "Alf" };
        context.Users.Add(alpha);
        context.Users.Single(u => u.UserID == 1).Email = "admin@tallerex.test";
        context.SaveChanges();
        var admin = new PackagesEntity { UserID = 1, PackageName = "System", StatusID = 1 };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(admin, space);
        context.SaveChanges();
        return (admin.PackageID, alpha.UserID, space.PackageID);
    }

    [Fact]
    public async Task Send_mail_sends_the_panels_letter_and_without_an_address_warns()
    {
        using var db = new EsDatabase();
        var (_, alpha, space) = Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(space, "SCHEDULE_TASK_SEND_MAIL", new Dictionary<string, string>
        {
            ["MAIL_FROM"] = "shop@alpha.test", ["MAIL_TO"] = "ops@alpha.test", ["MAIL_SUBJECT"] = "Nightly", ["MAIL_BODY"] = "The shop is open.",
        }, alpha, UserRole.User);
        await run.Run(space, "SCHEDULE_TASK_SEND_MAIL", new Dictionary<string, string> { ["MAIL_TO"] = "", ["MAIL_SUBJECT"] = "Lost" }, alpha, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Equal(("ops@alpha.test", "Nightly", "The shop is open."), (letter.To, letter.Subject, letter.Body.Trim()));
        Assert.Contains("The letter \"Lost\" was not sent", run.Log("SCHEDULE_TASK_SEND_MAIL"));
    }

    [Fact]
    public async Task Check_website_writes_each_failed_check_to_MAIL_TO()
    {
        using var db = new EsDatabase();
        var (_, alpha, space) = Seed(db);
        using var run = new ScheduledTaskRun(db);
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        await using var site = builder.Build();
        site.MapGet("/", (HttpContext c) => c.Request.Headers.Authorization == "Basic c2hvcDpwdw==" ? Results.Text("Down for maintenance", statusCode: 503) : Results.Unauthorized());
        await site.StartAsync();

        await run.Run(space, "SCHEDULE_TASK_CHECK_WEBSITE", new Dictionary<string, string>
        {
            ["URL"] = site.Urls.First() + "/", ["USERNAME"] = "shop", ["PASSWORD"] = "pw", ["MAIL_TO"] = "ops@alpha.test",
            ["USE_RESPONSE_STATUS"] = "True", ["RESPONSE_STATUS"] = "200", ["USE_RESPONSE_CONTAIN"] = "True", ["RESPONSE_CONTAIN"] = "maintenance",
            ["USE_RESPONSE_DOESNT_CONTAIN"] = "True", ["RESPONSE_DOESNT_CONTAIN"] = "Down",
        }, alpha, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@alpha.test", letter.To);
        Assert.Contains("the response status is 503, not 200", letter.Body);
        Assert.Contains("the page contains &quot;Down&quot;", letter.Body);
        Assert.DoesNotContain("doesn't contain", letter.Body);
    }

    [Fact]
    public async Task Check_website_pointers_lists_the_users_pointers_that_dont_resolve_to_their_site()
    {
        using var db = new EsDatabase();
        var (_, alpha, space) = Seed(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            // The lookups go to a resolver that answers nothing, at once.
            foreach (var (name, value) in new[] { (UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RESOLVERS, "127.0.0.1"), (UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_TIMEOUT_MS, "300"), (UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RETRIES, "0") })
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.DOMAIN_POLICY, PropertyName = name, PropertyValue = value });
            var site = Site(context, space, "alpha.test");
            context.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = site, PropertyName = nameof(WebSite.SiteIPAddress), PropertyValue = "192.0.2.10" });
            context.Domains.AddRange(
                new DomainsEntity { PackageID = space, DomainName = "alpha.test", WebSiteID = site, RegistrarName = "" },
                new DomainsEntity { PackageID = space, DomainName = "www.alpha.test", WebSiteID = site, IsDomainPointer = true, RegistrarName = "" },
                new DomainsEntity { PackageID = space, DomainName = "shop.alpha.test", WebSiteID = site, IsDomainPointer = true, RegistrarName = "" });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(space, "SCHEDULE_TASK_CHECK_WEBSITE_POINTERS", new Dictionary<string, string> { ["MAIL_TO"] = "ops@alpha.test", ["USER_ID"] = $"{alpha}" }, alpha, UserRole.User);

        // Both in the letter (an HTML list; the test's SMTP listener keeps the transfer's dot-stuffing) and as warnings of the run.
        Assert.Equal(2, Assert.Single(run.Letters).Body.Split("(pointer of alpha.test) doesn&#39;t resolve").Length - 1);
        var log = run.Log("SCHEDULE_TASK_CHECK_WEBSITE_POINTERS");
        Assert.Contains("www.alpha.test (pointer of alpha.test) doesn't resolve", log);
        Assert.Contains("shop.alpha.test (pointer of alpha.test) doesn't resolve", log);
        Assert.Contains("2 web site pointer(s) of user", log);
    }

    /// <summary>A web site record of the space, of no web service (its provider answers nothing).</summary>
    private static int Site(EnterpriseServerContext context, int space, string name)
    {
        var type = context.ServiceItemTypes.FirstOrDefault(t => t.TypeName!.StartsWith(typeof(WebSite).FullName + ","));
        if (type == null)
            context.ServiceItemTypes.Add(type = new ServiceItemTypesEntity { GroupID = context.ResourceGroups.Single(g => g.GroupName == "Web").GroupID, DisplayName = "WebSite", TypeName = $"{typeof(WebSite).FullName}, {typeof(WebSite).Assembly.GetName().Name}" });
        context.SaveChanges();
        var item = new ServiceItemsEntity { PackageID = space, ItemTypeID = type.ItemTypeID, ItemName = name, CreatedDate = DateTime.UtcNow };
        context.ServiceItems.Add(item);
        context.SaveChanges();
        return item.ItemID;
    }

    [Fact]
    public async Task Wordpress_report_and_url_rewrite_warn_of_each_site_whose_web_service_cant_be_asked()
    {
        using var db = new EsDatabase();
        var (admin, alpha, space) = Seed(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            Site(context, space, "alpha.test");
            Site(context, space, "shop.alpha.test");
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(space, "SCHEDULE_TASK_WORDPRESS_REPORT", new Dictionary<string, string> { ["USER_ID"] = $"{alpha}", ["EMAIL_ADDRESS_TO_NOTIFY"] = "ops@alpha.test" }, alpha, UserRole.User);
        await run.Run(space, "SCHEDULE_TASK_URL_REWRITE_FOR_ALL_WEBSITES", new Dictionary<string, string> { ["RULES_JSON"] = "[{\"Name\":\"https\",\"Pattern\":\"(.*)\"}]" });

        var letter = Assert.Single(run.Letters);
        Assert.Equal(("ops@alpha.test", "WordPress report"), (letter.To, letter.Subject));
        Assert.Contains("None of the 2 web site(s) runs WordPress", letter.Body);
        var wordpress = run.Log("SCHEDULE_TASK_WORDPRESS_REPORT");
        Assert.Contains("The WordPress of alpha.test could not be read", wordpress);
        Assert.Contains("The WordPress of shop.alpha.test could not be read", wordpress);
        var rewrite = run.Log("SCHEDULE_TASK_URL_REWRITE_FOR_ALL_WEBSITES");
        Assert.Contains("The URL rewrite rules were not set on shop.alpha.test", rewrite);
        Assert.Contains("1 URL rewrite rule(s) set on 0 of 2 web site(s)", rewrite);
    }

    [Fact]
    public async Task Suspend_packages_suspends_the_space_over_its_quota_and_warns_the_one_near_it()
    {
        using var db = new EsDatabase();
        var (admin, alpha, space) = Seed(db);
        int near;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var second = new PackagesEntity { UserID = alpha, PackageName = "Alpha two", StatusID = 1, OverrideQuotas = true };
            context.Packages.Add(second);
            context.SaveChanges();
            near = second.PackageID;
            var quota = context.Quotas.Single(q => q.QuotaName == "OS.Diskspace");
            foreach (var (id, megabytes) in new[] { (space, 12L), (near, 9L) })
            {
                context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = id, QuotaID = quota.QuotaID, QuotaValue = 10 });
                context.PackagesDiskspace.Add(new PackagesDiskspaceEntity { PackageID = id, GroupID = quota.GroupID, DiskSpace = megabytes * 1024 * 1024 });
            }
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(admin, "SCHEDULE_TASK_SUSPEND_PACKAGES", new Dictionary<string, string>
        {
            ["DISKSPACE_OVERUSED"] = "True", ["BANDWIDTH_OVERUSED"] = "False", ["SEND_WARNING_EMAIL"] = "True", ["WARNING_USAGE_THRESHOLD"] = "80",
            ["WARNING_MAIL_SUBJECT"] = "[PackageName] is nearly full", ["WARNING_MAIL_BODY"] = "Hello [FirstName],", ["WARNING_MAIL_BCC"] = "audit@tallerex.test",
            ["SEND_SUSPENSION_EMAIL"] = "True", ["SUSPENSION_USAGE_THRESHOLD"] = "100", ["SUSPEND_OVERUSED"] = "True",
            ["SUSPENSION_MAIL_SUBJECT"] = "[PackageName] is suspended", ["SUSPENSION_MAIL_BODY"] = "Hello [FirstName],",
        });

        using var check = db.Scope(1);
        var packages = check.ServiceProvider.GetRequiredService<IPackageController>();
        Assert.Equal((int)PackageStatus.Suspended, packages.GetPackage(space).StatusId);
        Assert.Equal((int)PackageStatus.Active, packages.GetPackage(near).StatusId);
        var letters = run.Letters.OrderBy(l => l.Subject).ThenBy(l => l.To).ToArray();
        Assert.Equal(["Alpha is suspended", "Alpha two is nearly full", "Alpha two is nearly full"], letters.Select(l => l.Subject));
        Assert.Equal(["alpha@tallerex.test", "alpha@tallerex.test", "audit@tallerex.test"], letters.Select(l => l.To));
        Assert.Contains("Hello Alf,", letters[0].Body);
        Assert.Contains("Disk space: 12 MB of 10 MB (120%)", letters[0].Body);
    }

    [Fact]
    public async Task Backup_database_of_a_database_that_the_space_lacks_ends_in_the_runs_error()
    {
        using var db = new EsDatabase();
        var (_, alpha, space) = Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(space, "SCHEDULE_TASK_BACKUP_DATABASE", new Dictionary<string, string>
        {
            ["DATABASE_GROUP"] = "MySQL", ["DATABASE_NAME"] = "shop", ["BACKUP_FOLDER"] = "\\backups", ["BACKUP_NAME"] = "", ["ZIP_BACKUP"] = "True",
            ["PACKAGE_ID"] = $"{space}", ["USER_ID"] = $"{alpha}",
        }, alpha, UserRole.User);

        Assert.Contains($"Space {space} has no MySQL database named \"shop\"", run.Log("SCHEDULE_TASK_BACKUP_DATABASE"));
    }

    [Fact]
    public async Task Update_servers_without_the_installer_service_fails_with_a_letter_to_the_dashboards_addresses()
    {
        using var db = new EsDatabase();
        var (admin, _, _) = Seed(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.UPDATE_DASHBOARD, PropertyName = "EmailsNotification", PropertyValue = "ops@tallerex.test" });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        foreach (var kind in new[] { "SCHEDULE_TASK_UPDATE_SERVERS", "SCHEDULE_TASK_UPDATE_SERVERS_BY_SCHEDULED_TIME" })
            await run.Run(admin, kind, new Dictionary<string, string> { ["SERVER_MACHINES_ID"] = "1", ["AUTO_DISABLE_MAINTENANCE_MODE"] = "True" });

        Assert.Equal(2, run.Letters.Count(l => l.To == "ops@tallerex.test" && l.Subject == "The servers' update failed"));
        Assert.Contains("installer service", run.Log("SCHEDULE_TASK_UPDATE_SERVERS_BY_SCHEDULED_TIME"));
    }

    [Fact]
    public async Task Maintenance_ip_addresses_removes_the_unallocated_addresses_not_seen_for_the_days_kept()
    {
        using var db = new EsDatabase();
        var (admin, _, space) = Seed(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var org = new ServiceItemsEntity { PackageID = space, ItemName = "alpha-org", CreatedDate = DateTime.UtcNow };
            context.ServiceItems.Add(org);
            context.SaveChanges();
            context.UnallocatedIPAddressComment.AddRange(
                new UnallocatedIPAddressCommentEntity { ItemID = org.ItemID, ExternalIP = "198.51.100.7", Comments = "old office", CreatedDate = DateTime.UtcNow.AddDays(-60) },
                new UnallocatedIPAddressCommentEntity { ItemID = org.ItemID, ExternalIP = "198.51.100.8", Comments = "home", LastSeen = DateTime.UtcNow.AddDays(-2), CreatedDate = DateTime.UtcNow.AddDays(-90) });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(admin, "SCHEDULE_TASK_MAINTENANCE_IP_ADDRESSES", new Dictionary<string, string> { ["CLEANUP_UNALLOCATED_IPS"] = "True", ["DAYS_TO_KEEP_UNALLOCATED_IPS"] = "30" });

        using var check = db.Scope(1);
        Assert.Equal(["198.51.100.8"], check.ServiceProvider.GetRequiredService<EnterpriseServerContext>().UnallocatedIPAddressComment.Select(c => c.ExternalIP));
        Assert.Contains("198.51.100.7 of organization", run.Log("SCHEDULE_TASK_MAINTENANCE_IP_ADDRESSES"));
    }
}
