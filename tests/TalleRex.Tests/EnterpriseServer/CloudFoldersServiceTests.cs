using System.Net;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.EnterpriseStorage;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.OS;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using WebDavProxies = TalleRex.Core.WebDavPortal.Server.Common.ProxyProvider;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Cloud folders of an organization, from the cloud folders page and the WebDavPortal through the es* clients to the
/// cloud folders service on SQLite; the file server is stood in for at Core.Server's OS routes, which record what
/// they are asked.
/// </summary>
public class CloudFoldersServiceTests
{
    /// <summary>Answers "OperatingSystem/*" and "CynedexCloudFolders/*" as a file server would (no folder exists yet, rules are set, each folder holds one path too long); records route and body.</summary>
    internal sealed class FileServer : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.AbsolutePath.Split('/').Last();
            Calls.Add((route, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            var body = route switch
            {
                "DirectoryExists" or "FileExists" => "false",
                "SetFolderWebDavRules" => "true",
                "GetQuotaOnFolder" => "{\"Size\":100,\"Usage\":3,\"UsageInBytes\":3145728}",
                "FindErrorsInFolder" => "[{\"Name\":\"plan.txt\",\"FullPath\":\"C:\\\\CloudFolders\\\\acme\\\\Projects\\\\plan.txt\",\"Error\":\"The path is 300 characters long\"}]",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    [Fact]
    public void The_statistics_allot_what_the_space_plan_gives_the_cloud_folders_quotas()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        Plan(db, org, ("EnterpriseStorage.Folders", 2), ("EnterpriseStorage.DiskStorageSpace", 500), ("EnterpriseStorage.PersonalFoldersDiskStorageSpace", 50));
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var stats = scope.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>().GetStatisticsByOrganization(org.ItemId);
        Assert.Equal((2, 500, 50), (stats.AllocatedEnterpriseStorageFolders, stats.AllocatedEnterpriseStorageSpace, stats.AllocatedEnterpriseStoragePersonalFoldersSpaces));
    }

    [Fact]
    public async Task The_organization_statistics_that_the_folders_pages_read_count_the_folders_made_against_the_quotas()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        Plan(db, org, ("EnterpriseStorage.Folders", 2), ("EnterpriseStorage.DiskStorageSpace", 3072));
        using var client = new HttpClient(new FileServer());
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        foreach (var name in new[] { "Projects", "Archive" })
            await Page(scope, org.CustomerId).CreateEnterpriseFolder(new SharedFolderAdd { OrgItemId = org.ItemId, Name = name, FolderSize = 1, FsrmQuotaType = FolderQuotaType.Hard });
        var stats = scope.ServiceProvider.GetRequiredService<IOrganizationController>().GetOrganizationStatisticsByOrganization(org.ItemId);
        Assert.Equal((2, 2, 3072, 2048), (stats.AllocatedEnterpriseStorageFolders, stats.CreatedEnterpriseStorageFoldersCurrentOrganization,
            stats.AllocatedEnterpriseStorageSpace, stats.UsedEnterpriseStorageSpaceCurrentOrganization));
    }

    /// <summary>Puts the organization's space on a plan of the cloud folders group with these quotas.</summary>
    private static void Plan(EsDatabase db, UserRolesServiceTests.Org org, params (string Name, int Value)[] quotas)
    {
        using var seed = db.Scope(1);
        var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var plan = new HostingPlansEntity { UserID = 1, PlanName = "Folders", Available = true };
        context.Add(plan);
        context.SaveChanges();
        foreach (var (name, value) in quotas)
            context.Add(new HostingPlanQuotasEntity { PlanID = plan.PlanID, QuotaID = context.Quotas.Single(q => q.QuotaName == name).QuotaID, QuotaValue = value });
        context.Add(new HostingPlanResourcesEntity { PlanID = plan.PlanID, GroupID = context.ResourceGroups.Single(g => g.GroupName == "CynedexCloudFolders").GroupID });
        context.Packages.Single(p => p.PackageID == org.PackageId).PlanID = plan.PlanID;
        context.SaveChanges();
    }

    /// <summary>The organization of <see cref="UserRolesServiceTests.SeedOrganization"/>, its space with a cloud folders service and an OS service on fs01.</summary>
    internal static UserRolesServiceTests.Org Seed(EsDatabase db) => UserRolesServiceTests.SeedOrganization(db, (context, space) =>
    {
        var server = new ServersEntity { ServerName = "fs01", ServerUrl = "http://fs01.test", Password = "s3cret" };
        context.Servers.Add(server);
        context.SaveChanges();
        foreach (var (group, provider) in new[] { ("CynedexCloudFolders", "CloudFolders"), ("OS", "Windows") })
        {
            var g = context.ResourceGroups.Single(r => r.GroupName == group);
            var p = new ProvidersEntity { GroupID = g.GroupID, ProviderName = provider, DisplayName = provider, ProviderType = provider };
            context.Providers.Add(p);
            context.SaveChanges();
            var s = new ServicesEntity { ServerID = server.ServerID, ProviderID = p.ProviderID, ServiceName = group };
            context.Services.Add(s);
            context.SaveChanges();
            context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = s.ServiceID });
            if (group == "CynedexCloudFolders")
                context.ServiceProperties.AddRange(
                    new ServicePropertiesEntity { ServiceID = s.ServiceID, PropertyName = "UsersHome", PropertyValue = @"C:\CloudFolders" },
                    new ServicePropertiesEntity { ServiceID = s.ServiceID, PropertyName = "UsersDomain", PropertyValue = "files.acme.test" });
            context.SaveChanges();
        }
    });

    /// <summary>An ElraLia space of the level "Gold" that offers itself to cloud folders, on the file server fs01 (its id).</summary>
    private static int ElraLiaSpace(EsDatabase db)
    {
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var service = new ServicesEntity { ServerID = context.Servers.Single(s => s.ServerName == "fs01").ServerID, ProviderID = context.Providers.Single(p => p.ProviderName == "ElraLia2016").ProviderID, ServiceName = "ElraLia" };
        var level = new StorageSpaceLevelsEntity { Name = "Gold" };
        context.AddRange(service, level);
        context.SaveChanges();
        context.Add(new StorageSpaceLevelResourceGroupsEntity { LevelId = level.ID, GroupID = context.ResourceGroups.Single(g => g.GroupName == "CynedexCloudFolders").GroupID });
        var space = new StorageSpacesEntity { Name = "Gold 1", ServiceId = service.ServiceID, LevelId = level.ID, Path = @"D:\Spaces\Gold" };
        context.Add(space);
        context.SaveChanges();
        return space.Id;
    }

    private static EnterpriseStorageFoldersController Page(IServiceScope scope, int userId)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, _) = SignedIn(proxies, Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
        return new EnterpriseStorageFoldersController(proxies, authorized, null!);
    }

    /// <summary>Runs work as the WebDavPortal does: no panel user, in a WebDavPortal process.</summary>
    private static async Task<T> AsWebDavPortal<T>(EsDatabase db, Func<WebDavProxies, Task<T>> work)
    {
        SecurityContext.IsWebDav = true;
        try
        {
            using var scope = db.Scope();
            return await work(new WebDavProxies(scope.ServiceProvider));
        }
        finally
        {
            SecurityContext.IsWebDav = false;
        }
    }

    [Fact]
    public async Task A_customer_creates_a_cloud_folder_for_a_user_and_the_WebDavPortal_lists_it_for_that_user_only()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        var host = new FileServer();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var page = Page(scope, org.CustomerId);
            await page.CreateEnterpriseFolder(new SharedFolderAdd
            {
                OrgItemId = org.ItemId, Name = "Projects", FolderSize = 1, FsrmQuotaType = FolderQuotaType.Hard,
                Permissions = new PermissionWithHashUi { Permissions = [new PermissionUi { Account = "ann", Access = FolderPermissionType.ReadWrite }] },
            });
            var listed = await page.GetEnterpriseFolders(new EnterpriseStorageFoldersFilter { OrgItemId = org.ItemId, PageSize = 10 });
            Assert.Equal((1, "Projects"), (listed.Total, listed.Data.Single().Name));
        }
        Assert.Contains("CreateDirectory", host.Calls.Select(c => c.Route));
        Assert.Contains(host.Calls, c => c.Route == "SetFolderWebDavRules" && c.Body.Contains("ann") && c.Body.Contains("files.acme.test"));

        var annFolders = await AsWebDavPortal(db, p => p.CynedexCloudFolders.GetUserFoldersAsync("ann@acme.test", false));
        var folder = Assert.Single(annFolders);
        Assert.Equal(("https://files.acme.test/acme/Projects", 3L), (folder.Url, folder.Size));
        Assert.Empty(await AsWebDavPortal(db, p => p.CynedexCloudFolders.GetUserFoldersAsync("ben@acme.test", false)));
    }

    [Fact]
    public async Task A_shared_folder_is_made_on_the_ElraLia_space_that_a_level_offers_to_cloud_folders_with_its_FSRM_quota()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        var spaceId = ElraLiaSpace(db);
        var host = new FileServer();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        await Page(scope, org.CustomerId).CreateEnterpriseFolder(new SharedFolderAdd { OrgItemId = org.ItemId, Name = "Projects", FolderSize = 2, FsrmQuotaType = FolderQuotaType.Hard });

        var row = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().StorageSpaceFolders.Single();
        Assert.Equal((spaceId, @"D:\Spaces\Gold\acme\Projects"), (row.StorageSpaceId, row.Path));
        Assert.Contains(host.Calls, c => c.Route == "CreateFolder" && c.Body.Contains(@"Gold\\acme\\Projects"));
        Assert.Contains(host.Calls, c => c.Route == "UpdateStorageSettings" && c.Body.Contains("2147483648"));
        Assert.DoesNotContain(host.Calls, c => c.Route is "CreateDirectory" or "SetQuotaLimitOnFolder");
    }

    [Fact]
    public async Task Access_based_enumeration_switched_on_a_folders_general_tab_is_set_on_the_share_of_its_ElraLia_space()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        ElraLiaSpace(db);
        var host = new FileServer();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        await Page(scope, org.CustomerId).CreateEnterpriseFolder(new SharedFolderAdd { OrgItemId = org.ItemId, Name = "Projects", FolderSize = 2, FsrmQuotaType = FolderQuotaType.Hard });

        await Page(scope, org.CustomerId).SetEsFolderShareSettings(org.ItemId, new SharedFolderEdit { Name = "Projects", FolderAbeStatus = true });

        Assert.Contains(host.Calls, c => c.Route == "ShareSetAbeState" && c.Body.Contains(@"Gold\\acme\\Projects") && c.Body.Contains("true"));
        Assert.Contains(host.Calls, c => c.Route == "ShareSetEncyptDataAccess" && c.Body.Contains("false"));
    }

    [Fact]
    public void A_personal_folder_is_its_owners_alone_and_a_read_only_user_can_not_write_into_a_shared_one()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        var host = new FileServer();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var folders = scope.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>();
            var made = folders.CreatePersonalFolder(org.ItemId, org.Ben, "ben", 100, QuotaType.Hard);
            // The personal folder page maps its drive by the path that the creation answers.
            Assert.True(folders.CreateMappedDrive(org.ItemId, "H", "ben", made.AdditionalInfo).IsSuccess);
            Assert.False(folders.CreatePersonalFolder(org.ItemId, org.Ben, "ben2", 100, QuotaType.Hard).IsSuccess);
            Assert.True(folders.CreateEnterpriseFolder(org.ItemId, "Docs", 0, QuotaType.NoQuota, false, "").IsSuccess);
            Assert.False(folders.CreateEnterpriseFolder(org.ItemId, "Docs", 0, QuotaType.NoQuota, false, "").IsSuccess);
            var read = folders.GetEnterpriseFolderPermissions(org.ItemId, "Docs");
            read.Permissions = [new ESPermission { Account = "ann", Access = "Read-Only" }, new ESPermission { Account = "ben", Access = "Read-Write" }];
            Assert.True(folders.SetEnterpriseFolderPermissionSettings(org.ItemId, "Docs", read).IsSuccess);
            // A second save on the permissions read before the first is refused.
            Assert.False(folders.SetEnterpriseFolderPermissionSettings(org.ItemId, "Docs", read).IsSuccess);

            folders.UploadFile("ben@acme.test", "acme/Docs/plan.txt", [1, 2]);
            Assert.Throws<UnauthorizedAccessException>(() => folders.UploadFile("ann@acme.test", "Docs/plan.txt", [1]));
            Assert.Throws<UnauthorizedAccessException>(() => folders.GetFileBytes("ann@acme.test", "ben/notes.txt"));
            Assert.Throws<ArgumentException>(() => folders.GetFileBytes("ann@acme.test", "Docs/../ben/notes.txt"));
            Assert.Equal(new[] { "Docs" }, folders.GetUserFolders("ann@acme.test", false).Select(f => f.Name));
            Assert.Equal(new[] { "Docs", "ben" }, folders.GetUserFolders("ben@acme.test", false).Select(f => f.Name));
        }
        Assert.Contains(host.Calls, c => c.Route == "UpdateFileBinaryContent" && c.Body.Contains("plan.txt"));

        using var stranger = db.Scope(org.OtherCustomerId, UserRole.User);
        var other = stranger.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>();
        Assert.Throws<UnauthorizedAccessException>(() => other.GetEnterpriseFoldersPaged(org.ItemId, false, false, 0, "", "", 0, 10, false));
        Assert.Throws<UnauthorizedAccessException>(() => other.GetUserFolders("ann@acme.test", false));
    }

    [Fact]
    public void An_administrator_moves_a_web_site_to_another_storage_root_and_points_its_domain_at_the_new_web_service()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        int siteId, rootId, webId;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var server = context.Servers.Single(s => s.ServerName == "fs01");
            int Service(string group)
            {
                var p = new ProvidersEntity { GroupID = context.ResourceGroups.Single(r => r.GroupName == group).GroupID, ProviderName = group, DisplayName = group, ProviderType = group };
                context.Providers.Add(p);
                context.SaveChanges();
                var s = new ServicesEntity { ServerID = server.ServerID, ProviderID = p.ProviderID, ServiceName = group };
                context.Services.Add(s);
                context.SaveChanges();
                return s.ServiceID;
            }
            webId = Service("Web");
            var dnsId = Service("DNS");
            context.IPAddresses.Add(new IPAddressesEntity { ServerID = server.ServerID, ExternalIP = "192.0.2.10" });
            var root = new StorageSpacesEntity { ServiceId = context.Services.Single(s => s.ServiceName == "CynedexCloudFolders").ServiceID, Path = @"D:\Sites", Name = "D" };
            context.StorageSpaces.Add(root);
            context.SaveChanges();
            rootId = root.Id;
            var type = new ServiceItemTypesEntity { TypeName = typeof(TalleRex.Providers.Base.Web.WebSite).FullName, DisplayName = "WebSite" };
            context.ServiceItemTypes.Add(type);
            context.SaveChanges();
            var site = new ServiceItemsEntity { PackageID = org.PackageId, ServiceID = webId, ItemTypeID = type.ItemTypeID, ItemName = "acme.test", CreatedDate = DateTime.UtcNow };
            context.ServiceItems.Add(site);
            context.SaveChanges();
            siteId = site.ItemID;
            context.ServiceItemProperties.AddRange(
                new ServiceItemPropertiesEntity { ItemID = siteId, PropertyName = "ContentPath", PropertyValue = @"C:\HostingSpaces\alpha\acme.test\wwwroot" },
                new ServiceItemPropertiesEntity { ItemID = siteId, PropertyName = "LogsPath", PropertyValue = @"C:\HostingSpaces\alpha\acme.test\logs" });
            var zone = new ServiceItemsEntity { PackageID = org.PackageId, ServiceID = dnsId, ItemName = "acme.test", CreatedDate = DateTime.UtcNow };
            context.ServiceItems.Add(zone);
            context.SaveChanges();
            context.Domains.Add(new DomainsEntity { PackageID = org.PackageId, DomainName = "acme.test", WebSiteID = siteId, ZoneItemID = zone.ItemID, RegistrarName = "" });
            context.SaveChanges();
        }
        var host = new FileServer();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using (var customer = db.Scope(org.CustomerId, UserRole.User))
            Assert.Throws<UnauthorizedAccessException>(() => customer.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>().MigrateWebsites([1], rootId, org.PackageId, webId));
        using (var admin = db.Scope(1))
        {
            var folders = admin.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>();
            folders.MigrateWebsites([siteId], rootId, org.PackageId, webId);
            var site = folders.GetMigrationWebsites(org.PackageId, rootId, webId).Single();
            Assert.Equal((@"D:\Sites\acme.test\wwwroot", @"D:\Sites\acme.test\logs", "Moved"), (site.ContentPath, site.LogsPath, site.StatusText));
            folders.MigrationWebSiteSwitchDNS([siteId]);
        }
        Assert.Contains(host.Calls, c => c.Route == "CreateDirectory" && c.Body.Contains("acme.test") && c.Body.Contains("wwwroot"));
        Assert.Equal(2, host.Calls.Count(c => c.Route == "AddZoneRecord" && c.Body.Contains("192.0.2.10")));
    }
    [Fact]
    public void A_renamed_folder_is_moved_by_the_cloud_folders_provider_with_its_rules_and_a_deleted_folders_rules_go_with_it()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        var host = new FileServer();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var folders = scope.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>();
        Assert.True(folders.CreateEnterpriseFolder(org.ItemId, "Docs", 100, QuotaType.Hard, false, "").IsSuccess);
        // The create page checks the folder's size against what the organization's statistics leave free (this space has none allotted).
        var stats = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController>().GetOrganizationStatisticsByOrganization(org.ItemId);
        Assert.Equal((0, 100), (stats.AllocatedEnterpriseStorageSpace, stats.UsedEnterpriseStorageSpace));

        Assert.Equal("Papers", folders.RenameEnterpriseFolder(org.ItemId, "Docs", "Papers").Name);
        Assert.True(folders.DeleteEnterpriseFolder(org.ItemId, "Papers").IsSuccess);

        var calls = host.Calls.Where(c => c.Route is "MoveFolder" or "DeleteAllWebDavRules" or "SetFolderWebDavRules").ToList();
        Assert.Equal(["SetFolderWebDavRules", "MoveFolder", "DeleteAllWebDavRules", "SetFolderWebDavRules", "DeleteAllWebDavRules"], calls.Select(c => c.Route));
        Assert.True(calls[1].Body.Contains("Docs") && calls[1].Body.Contains("Papers"));
        Assert.Contains("Docs", calls[2].Body);
        Assert.Contains("Papers", calls[4].Body);
        Assert.Empty(folders.GetEnterpriseFoldersPaged(org.ItemId, false, false, 0, "", "", 0, 10, false).PageItems);
    }
}
