using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.SharePointOnline;
using TalleRex.Providers.Base.HostedSolution;
using S2DFileSystem = TalleRex.Providers.Base.HostedSolution.ElraLia.S2D.VolumeFileSystem;
using UiFileSystem = TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces.VolumeFileSystem;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using PortalSharePoint = TalleRex.Core.WebPortal.Server.Controllers.Organizations.SharePointOnline.SharePointOnlineController;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// SharePoint Online sites, lists and shortcuts of an organization's tenant, and the Storage Spaces Direct volumes of an
/// ElraLia service, from the portal's controllers down to the services and SQLite. The tenant and the cluster are stood
/// in for at Core.Server's routes, which record what they are asked.
/// </summary>
public class SharePointOnlineServiceTests
{
    private const string ListId = "6f1d2c3b-1a2b-4c5d-8e9f-0a1b2c3d4e5f";

    private sealed class Host : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();
        public bool VolumeEmpty { get; set; } = true;

        public string Body(string route) => Calls.Last(c => c.Route == route).Body;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var parts = request.RequestUri!.AbsolutePath.Split('/');
            var route = parts[^2] == "MicrosoftOnlineServices" ? parts[^1] : $"{parts[^2]}/{parts[^1]}";
            Calls.Add((route, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            var body = route switch
            {
                "Organizations/CreateOrganization" => "{\"DistinguishedName\":\"OU=acme,DC=test\",\"OrganizationId\":\"acme\"}",
                "GetListUserPermissionsById" => "{\"Result\":[{\"UserPrincipalName\":\"ann@acme.test\",\"PermissionLevels\":[4]}]}",
                "ElraLia/GetVolume" => "[{\"FriendlyName\":\"vol1\",\"FileSystemLabel\":\"vol1\",\"FileSystemType\":0,\"Size\":1000,\"SizeRemaining\":400}]",
                "ElraLia/GetClusterStoragePath" => "\"C:\\\\ClusterStorage\"",
                "ElraLia/FolderIsEmpty" => VolumeEmpty ? "true" : "false",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private static (Host Host, IDisposable Route) StandIn()
    {
        var host = new Host();
        var client = new HttpClient(host);
        return (host, ServiceProxyFactory.UseHttpClient(_ => client));
    }

    private static ProxyProvider Proxies(IServiceScope scope, int userId, string name, UserRole role, out HttpContextAccessor accessor)
    {
        accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = role }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider);
    }

    private static PortalSharePoint SitesPage(IServiceScope scope, int userId, string name)
    {
        var proxies = Proxies(scope, userId, name, UserRole.User, out var accessor);
        return new PortalSharePoint(proxies, new AuthorizedUserProvider(accessor, proxies), new PackageContextService(proxies, accessor));
    }

    private static ResourceGroupsEntity Group(EnterpriseServerContext context, string name)
    {
        var group = context.ResourceGroups.SingleOrDefault(g => g.GroupName == name);
        if (group != null)
            return group;
        context.Add(group = new ResourceGroupsEntity { GroupID = context.ResourceGroups.Max(g => g.GroupID) + 1, GroupName = name, GroupOrder = 99, ShowGroup = true });
        context.SaveChanges();
        return group;
    }

    internal sealed record Org(int CustomerId, int OtherCustomerId, int PackageId, int ItemId);

    /// <summary>Customers alpha (a space with organizations and SharePoint Online, organization "acme" in a tenant, its user ann) and bravo.</summary>
    internal static Org Seed(EsDatabase db)
    {
        int alphaId, bravoId, packageId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
            var orgGroup = Group(context, "Hosted Organizations");
            var spoGroup = Group(context, "SharepointOnline");
            var server = new ServersEntity { ServerName = "cs01", ServerUrl = "http://cs01.test", Password = "s3cret" };
            context.AddRange(alpha, bravo, server);
            context.SaveChanges();
            var orgProvider = new ProvidersEntity { GroupID = orgGroup.GroupID, ProviderName = "Organizations", DisplayName = "Organizations", ProviderType = "Organizations" };
            var spoProvider = new ProvidersEntity { GroupID = spoGroup.GroupID, ProviderName = "SharePointOnlineTest", DisplayName = "SharePoint Online", ProviderType = "MicrosoftOnlineServices" };
            context.AddRange(orgProvider, spoProvider);
            context.SaveChanges();
            var orgService = new ServicesEntity { ServerID = server.ServerID, ProviderID = orgProvider.ProviderID, ServiceName = "Organizations" };
            var spoService = new ServicesEntity { ServerID = server.ServerID, ProviderID = spoProvider.ProviderID, ServiceName = "SharePoint Online" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(orgService, spoService, space);
            context.SaveChanges();
            context.AddRange(
                new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "" },
                new PackageServicesEntity { PackageID = space.PackageID, ServiceID = orgService.ServiceID },
                new PackageServicesEntity { PackageID = space.PackageID, ServiceID = spoService.ServiceID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = orgGroup.GroupID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = spoGroup.GroupID },
                new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Organizations").QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            (alphaId, bravoId, packageId) = (alpha.UserID, bravo.UserID, space.PackageID);
        }
        using var owner = db.Scope(alphaId, UserRole.User);
        var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(owner.ServiceProvider);
        var itemId = orgs.CreateOrganization(packageId, "acme", "Acme", "acme.test", null);
        Assert.True(itemId > 0, $"CreateOrganization answered {itemId}");
        orgs.UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = Guid.NewGuid(), TenantDefaultDomain = "acme.onmicrosoft.com", Username = "admin@acme.onmicrosoft.com" });
        var context2 = owner.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context2.ExchangeAccounts.Add(new ExchangeAccountsEntity
        {
            ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = "ann", DisplayName = "Ann Lee",
            PrimaryEmailAddress = "ann@acme.test", UserPrincipalName = "ann@acme.test", IsO365Account = true, CreatedDate = DateTime.Now,
        });
        context2.SaveChanges();
        return new Org(alphaId, bravoId, packageId, itemId);
    }

    [Fact]
    public async Task A_site_collection_is_made_in_the_tenant_listed_from_the_space_and_deleted()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var page = SitesPage(scope, org.CustomerId, "alpha");

        await page.CreateSiteCollection(org.ItemId, new SharePointOnlineSiteUi
        {
            Name = "https://acme.sharepoint.com/sites/team", Title = "Team", PackageId = org.PackageId, OwnerLogin = "admin@acme.onmicrosoft.com", MaxSiteStorage = 500, WarningStorage = 400,
        });
        Assert.Contains("/sites/team", host.Body("CreateSharePointOnlineSiteCollection"));
        Assert.Contains("acme.onmicrosoft.com", host.Body("CreateSharePointOnlineSiteCollection"));
        var site = Assert.Single(await page.GetSiteCollections(org.ItemId, org.PackageId));
        Assert.Equal(("https://acme.sharepoint.com/sites/team", "Team", (long?)500), (site.Url, site.Title, site.MaxSiteStorage));

        await page.UpdateQuotas(org.ItemId, site.Id, 800, 700);
        Assert.Contains("800", host.Body("UpdateSharePointOnlineStorageQuotas"));
        Assert.Equal((long?)800, (await page.GetSiteCollection(org.ItemId, site.Id)).MaxSiteStorage);

        await page.DeleteSiteCollection(org.ItemId, site);
        Assert.Contains("/sites/team", host.Body("DeleteSharePointOnlineSiteCollection"));
        Assert.Empty(await page.GetSiteCollections(org.ItemId, org.PackageId));
    }

    [Fact]
    public async Task A_library_shortcut_and_a_user_s_own_name_for_it_show_on_the_library_s_permissions()
    {
        using var db = new EsDatabase();
        var (_, route) = StandIn();
        using var __ = route;
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var page = SitesPage(scope, org.CustomerId, "alpha");
        const string site = "https://acme.sharepoint.com/sites/team";
        var list = Guid.Parse(ListId);

        await page.SetOneDriveShortcut(org.ItemId, site, list, "Documents", "Team files");
        await page.SetOneDriveShoutcutsOverride(org.ItemId, site, list, "Documents", "Team files", new[] { "ann@acme.test" }, true, "Ann's team");

        Assert.Equal("Team files", await page.GetOneDriveShortcutName(org.ItemId, site + "/", list));
        var shortcut = Assert.Single(await page.GetOneDriveShortcuts(org.ItemId));
        Assert.Equal((site, "Documents", SharePointOnlineSiteCollection.GetId(site)), (shortcut.SiteUrl, shortcut.ListName, shortcut.SiteId));
        var ann = Assert.Single(await page.GetListUserPermissionsById(org.ItemId, site, list));
        Assert.Equal((true, "Ann's team"), (ann.ShortcutOverrideEnabled, ann.OverridenShortcutName));

        await page.SetOneDriveShoutcutsOverride(org.ItemId, site, list, "Documents", "Team files", new[] { "ann@acme.test" }, false, null!);
        Assert.False(Assert.Single(await page.GetListUserPermissionsById(org.ItemId, site, list)).ShortcutOverrideEnabled);
    }

    [Fact]
    public async Task Sites_keep_to_the_organization_s_storage_limit_and_to_unique_urls_and_others_are_refused()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var org = Seed(db);
        SharePointOnlineSiteCollection Site(string name, long max) => new() { Url = $"https://acme.sharepoint.com/sites/{name}", MaxSiteStorage = max };

        using (var other = db.Scope(org.OtherCustomerId, UserRole.User))
        {
            var spo = Proxies(other, org.OtherCustomerId, "bravo", UserRole.User, out var __).SharePointOnline;
            Assert.Equal(SharePointOnlineController.ErrorAccessDenied, await spo.AddSharePointOnlineSiteCollectionAsync(org.ItemId, Site("x", 10)));
            await Assert.ThrowsAnyAsync<UnauthorizedAccessException>(() => spo.GetAllSharePointOnlineSiteCollectionsAsync(org.ItemId, false));
        }

        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var service = Proxies(scope, org.CustomerId, "alpha", UserRole.User, out var ___).SharePointOnline;
        Assert.Equal(-1d, await service.GetAvailableUsageAsync(org.ItemId));
        Assert.Equal(0, await service.SetSharePpointOnlineStorageSettingsAsync(org.ItemId, 1000, 900, false));
        Assert.Equal(1000d, await service.GetAvailableUsageAsync(org.ItemId));

        Assert.True(await service.AddSharePointOnlineSiteCollectionAsync(org.ItemId, Site("a", 800)) > 0);
        Assert.Equal(SharePointOnlineController.ErrorSiteExists, await service.AddSharePointOnlineSiteCollectionAsync(org.ItemId, Site("a/", 100)));
        Assert.Equal(PackageController.ErrorQuotaExceeded, await service.AddSharePointOnlineSiteCollectionAsync(org.ItemId, Site("b", 300)));
        Assert.True(await service.AddSharePointOnlineSiteCollectionAsync(org.ItemId, Site("b", 200)) > 0);
        Assert.Equal(2, host.Calls.Count(c => c.Route == "CreateSharePointOnlineSiteCollection"));
    }

    /// <summary>An ElraLia service with Storage Spaces Direct on (its storage pool named) on a stand-in cluster; its id.</summary>
    private static int SeedS2D(EsDatabase db)
    {
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var group = Group(context, "ElraLia");
        var provider = context.Providers.FirstOrDefault(p => p.ProviderName == "ElraLia2016");
        if (provider == null)
        {
            context.Add(provider = new ProvidersEntity { GroupID = group.GroupID, ProviderName = "ElraLia2016", DisplayName = "ElraLia", ProviderType = "ElraLia" });
            context.SaveChanges();
        }
        var server = new ServersEntity { ServerName = "fs01", ServerUrl = "http://fs01.test", Password = "s3cret" };
        context.Add(server);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "S2D cluster" };
        context.Add(service);
        context.SaveChanges();
        context.AddRange(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "StoragePoolName", PropertyValue = "S2D-Pool" },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "RemoteServer", PropertyValue = "cluster01" });
        context.SaveChanges();
        return service.ServiceID;
    }

    [Fact]
    public async Task Volumes_never_shrink_a_volume_holding_files_stays_and_only_administrators_reach_them()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var serviceId = SeedS2D(db);
        int userId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Add(user);
            context.SaveChanges();
            userId = user.UserID;
        }
        // The service itself: the esElraLia facade also needs the ElraLia storage spaces service, which has no class yet.
        using var scope = db.Scope(1);
        var s2d = ActivatorUtilities.CreateInstance<StorageSpaceDirectController>(scope.ServiceProvider);
        var created = s2d.CreateStorageVolume(new() { Name = "vol1", ServiceId = serviceId, FileSystem = S2DFileSystem.CsvFs, SizeBytesCapacity = 800 });
        Assert.True(created.IsSuccess, string.Join(";", created.ErrorCodes));
        Assert.Contains("Mirror", host.Body("ElraLia/CreateVolume"));

        Assert.False(s2d.ResizeStorageVolume(created.Value, 0, 500).IsSuccess);
        Assert.False(s2d.CreateStorageVolume(new() { Name = "vol1", ServiceId = serviceId, SizeBytesCapacity = 100 }).IsSuccess);
        host.VolumeEmpty = false;
        Assert.False(s2d.RemoveStorageVolume(created.Value).IsSuccess);
        Assert.DoesNotContain(host.Calls, c => c.Route is "ElraLia/RemoveVirtualDisk" or "ElraLia/ResizeVirtualDisk");
        Assert.Equal(@"C:\ClusterStorage\vol1", s2d.GetStorageVolumeById(created.Value).Path);

        using var customer = db.Scope(userId, UserRole.User);
        var theirs = ActivatorUtilities.CreateInstance<StorageSpaceDirectController>(customer.ServiceProvider);
        Assert.Throws<UnauthorizedAccessException>(() => theirs.GetStorageVolumeById(created.Value));
    }
}
