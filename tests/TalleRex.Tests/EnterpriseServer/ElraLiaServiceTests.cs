using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using ResourceGroup = TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces.ResourceGroup;
using UiFileSystem = TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces.VolumeFileSystem;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Storage space levels, spaces, their folders' notifications and share settings, and the S2D volumes, from the
/// portal's settings and cloud folder pages through esElraLia to the ElraLia services on SQLite. The file server and
/// the cluster are stood in for at Core.Server's ElraLia routes, which record what they are asked.
/// </summary>
public class ElraLiaServiceTests
{
    private sealed class FileServer : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        public string Body(string route) => Calls.Last(c => c.Route == route).Body;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var parts = request.RequestUri!.AbsolutePath.Split('/');
            var route = $"{parts[^2]}/{parts[^1]}";
            var sent = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            Calls.Add((route, sent));
            var body = route switch
            {
                "ElraLia/GetAllDriveLetters" => "[{\"Name\":\"D:\\\\\"},{\"Name\":\"C:\\\\\"}]",
                "ElraLia/GetSystemSubFolders" => JsonSerializer.Deserialize<string>(sent) switch
                {
                    @"D:\" => "[{\"Name\":\"D:\\\\Spaces\"}]",
                    @"D:\Spaces" => "[{\"Name\":\"D:\\\\Spaces\\\\Gold\"}]",
                    _ => "[]",
                },
                "ElraLia/FileOrDirectoryExists" => "false",
                "ElraLia/GetFolderQuota" => "{\"Size\":100,\"Usage\":3,\"UsageInBytes\":3145728,\"DiskFreeSpaceInBytes\":5000}",
                "ElraLia/ShareGetEncyptDataAccessStatus" => "true",
                "ElraLia/GetVolume" => "[{\"FriendlyName\":\"vol1\",\"FileSystemLabel\":\"vol1\",\"FileSystemType\":0,\"Size\":1000,\"SizeRemaining\":400}]",
                "ElraLia/GetClusterStoragePath" => "\"C:\\\\ClusterStorage\"",
                "ElraLia/FolderIsEmpty" => "true",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private static (FileServer Host, IDisposable Route) StandIn()
    {
        var host = new FileServer();
        var client = new HttpClient(host);
        return (host, ServiceProxyFactory.UseHttpClient(_ => client));
    }

    /// <summary>An ElraLia service on a server of its own (with S2D on when a pool is named); its id.</summary>
    private static int SeedService(EsDatabase db, string serverName = "fs01", string? pool = null)
    {
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var provider = context.Providers.Single(p => p.ProviderName == "ElraLia2016");
        var server = new ServersEntity { ServerName = serverName, ServerUrl = $"http://{serverName}.test", Password = "s3cret" };
        context.Add(server);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = $"ElraLia {serverName}" };
        context.Add(service);
        context.SaveChanges();
        if (pool != null)
        {
            context.AddRange(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "StoragePoolName", PropertyValue = pool },
                new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "RemoteServer", PropertyValue = "cluster01" });
            context.SaveChanges();
        }
        return service.ServiceID;
    }

    private static ProxyProvider Proxies(IServiceScope scope) => new(new HttpContextAccessor(), scope.ServiceProvider);

    private static AuthorizedUserProvider Admin(ProxyProvider proxies) =>
        SignedIn(proxies, Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin)).Item1;

    private static StorageSpaceLevelsController LevelsPage(ProxyProvider p) => new(p, Admin(p), p);
    private static StorageSpacesController SpacesPage(ProxyProvider p) => new(p, Admin(p), p);

    private static ResourceGroup Group(IServiceScope scope, string name)
    {
        var group = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ResourceGroups.Single(g => g.GroupName == name);
        return new ResourceGroup { Id = group.GroupID, Name = group.GroupName, IsSelected = true };
    }

    private static StorageSpaceUi Space(int serviceId, int levelId, string name, string path, long quota = 0) => new()
    {
        Name = name, ServiceId = serviceId, LevelId = levelId, Path = path, FsrmQuotaSizeBytes = quota, FsrmQuotaType = FolderQuotaType.Hard,
    };

    [Fact]
    public async Task A_level_is_made_for_cloud_folders_a_space_on_it_is_made_listed_with_its_use_and_both_removed()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var serviceId = SeedService(db);
        using var scope = db.Scope(1);
        var proxies = Proxies(scope);
        var levels = LevelsPage(proxies);
        var spaces = SpacesPage(proxies);
        // The space form offers the services of the storage spaces' group, which the page asks for by its id.
        Assert.Equal(serviceId, Assert.Single(await spaces.GetStorageSpaceServicesByGroupId()).ServiceId);

        var levelId = await levels.SaveStorageSpaceLevel(new StorageSpaceLevelUi { Name = "Gold", Description = "Fast disks" }, [Group(scope, ResourceGroups.CynedexCloudFolders)]);
        Assert.Equal(ResourceGroups.CynedexCloudFolders, Assert.Single(await levels.GetStorageSpaceLevelResourceGroupsById(levelId)).Name);

        var spaceId = await spaces.SaveStorageSpace(Space(serviceId, levelId, "Gold 1", @"D:\Spaces\Gold", 1 << 30));
        Assert.Contains(@"D:\\Spaces\\Gold", host.Body("ElraLia/CreateFolder"));
        Assert.Contains("1073741824", host.Body("ElraLia/UpdateStorageSettings"));

        var listed = Assert.Single((await spaces.GetStorageSpacePaged(new StorageSpacesTableFilter { PageSize = 10 })).Data);
        Assert.Equal(("Gold 1", "ElraLia fs01", levelId, 3145728L, 5000L), (listed.Name, listed.ServiceName, listed.LevelId, listed.ActuallyUsedInBytes, listed.DiskFreeSpaceInBytes));
        Assert.True(Assert.Single((await levels.GetStorageSpaceLevelPaged(new StorageSpaceLevelsTableFilter { PageSize = 10 })).Data).IsInUse);
        var offered = await new StorageSpaceMigrationsController(proxies, Admin(proxies), proxies).GetStorageSpacesCloudFolders(0);
        Assert.Equal(spaceId, Assert.Single(offered).Id);

        await spaces.DeleteStorageSpace(spaceId);
        Assert.Contains(@"D:\\Spaces\\Gold", host.Body("ElraLia/ClearStorageSettings"));
        await levels.DeleteStorageSpaceLevel(levelId);
        Assert.Empty((await levels.GetStorageSpaceLevelPaged(new StorageSpaceLevelsTableFilter { PageSize = 10 })).Data);
    }

    [Fact]
    public async Task A_space_on_a_folder_that_the_server_names_with_slashes_keeps_that_path()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var serviceId = SeedService(db);
        using var scope = db.Scope(1);
        var proxies = Proxies(scope);
        var levelId = await LevelsPage(proxies).SaveStorageSpaceLevel(new StorageSpaceLevelUi { Name = "Gold" }, []);

        var spaceId = await SpacesPage(proxies).SaveStorageSpace(Space(serviceId, levelId, "Gold 1", "/srv/spaces/gold/", 1 << 30));

        Assert.Equal("/srv/spaces/gold", (await proxies.ElraLia.GetStorageSpaceByIdAsync(spaceId)).Path);
        Assert.Contains("/srv/spaces/gold", host.Body("ElraLia/UpdateStorageSettings"));
    }

    [Fact]
    public async Task The_folder_picker_lists_the_drives_and_opens_the_folders_down_to_the_space_s_path()
    {
        using var db = new EsDatabase();
        var (_, route) = StandIn();
        using var __ = route;
        var serviceId = SeedService(db);
        using var scope = db.Scope(1);

        var drives = await SpacesPage(Proxies(scope)).GetDriveLetters(serviceId, @"D:\Spaces\Gold");

        Assert.Equal([@"C:", @"D:"], drives.Select(d => d.Name));
        var gold = Assert.Single(Assert.Single(drives[1].Children).Children);
        Assert.True(gold.IsSelected);
        Assert.Equal("Gold", gold.Name);
    }

    [Fact]
    public async Task A_customer_sets_who_is_told_when_a_cloud_folder_fills_up_and_another_customer_is_refused()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var serviceId = SeedService(db);
        var org = UserRolesServiceTests.SeedOrganization(db);
        int folderId, spaceId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var space = new StorageSpacesEntity { Name = "Gold 1", ServiceId = serviceId, Path = @"D:\Spaces\Gold" };
            context.Add(space);
            context.SaveChanges();
            var folder = new StorageSpaceFoldersEntity
            {
                Name = "Docs", StorageSpaceId = space.Id, Path = @"D:\Spaces\Gold\acme\Docs", UncPath = @"D:\Spaces\Gold\acme\Docs",
                ItemId = org.ItemId, FsrmQuotaSizeBytes = 1 << 20, AdministratorEmail = "", UpdatedAt = DateTime.UtcNow,
            };
            context.Add(folder);
            context.SaveChanges();
            (folderId, spaceId) = (folder.ID, space.Id);
        }

        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var proxies = Proxies(scope);
            var (authorized, _) = SignedIn(proxies, Claims(new UserInfo { UserId = org.CustomerId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
            var page = new EnterpriseStorageFoldersController(proxies, authorized, null!);
            await page.UpdateStorageSpaceNotifications(folderId, "ops@acme.test", 90, spaceId);
            Assert.Contains("ops@acme.test", host.Body("ElraLia/UpdateFolderQuota"));
            Assert.Equal(("ops@acme.test", (int?)90), ((await page.GetStorageSpaceFolderById(folderId)).AdministratorEmail, (await page.GetStorageSpaceFolderById(folderId)).LimitPercent));
            await Assert.ThrowsAnyAsync<Exception>(() => page.UpdateStorageSpaceNotifications(folderId, "ops@acme.test", 150, spaceId));

            // No share settings recorded: the share's own state; once set, the recorded one.
            Assert.True(await proxies.ElraLia.GetStorageSpaceFolderEncryptDataAccessStatusAsync(folderId));
            await proxies.ElraLia.SetStorageSpaceFolderAbeStatusAsync(folderId, true);
            Assert.Contains("true", host.Body("ElraLia/ShareSetAbeState"));
            Assert.True(await proxies.ElraLia.GetStorageSpaceFolderAbeStatusAsync(folderId));
            Assert.False(await proxies.ElraLia.GetStorageSpaceFolderEncryptDataAccessStatusAsync(folderId));
        }

        using var other = db.Scope(org.OtherCustomerId, UserRole.User);
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Proxies(other).ElraLia.GetStorageSpaceFolderByIdAsync(folderId));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Proxies(other).ElraLia.GetStorageSpacesPagedAsync("", "", "", 0, 10, false));
    }

    [Fact]
    public async Task A_volume_is_made_in_the_service_s_pool_listed_with_its_use_grown_and_removed()
    {
        using var db = new EsDatabase();
        var (host, route) = StandIn();
        using var _ = route;
        var serviceId = SeedService(db, pool: "S2D-Pool");
        using var scope = db.Scope(1);
        var proxies = Proxies(scope);
        var page = new StorageSpaceVolumesController(proxies, Admin(proxies), proxies);

        Assert.Equal(serviceId, Assert.Single(await page.GetStorageVolumesSupportedServices()).ServiceId);
        await page.CreateStorageVolume(new StorageVolumeUi { Name = "vol1", ServiceId = serviceId, FileSystem = UiFileSystem.CsvFs, SizeBytesPerformance = 200, SizeBytesCapacity = 800 });
        Assert.Contains("S2D-Pool", host.Body("ElraLia/CreateVolume"));
        Assert.Contains("Performance,Capacity", host.Body("ElraLia/CreateVolume"));

        var volume = Assert.Single((await page.GetStorageVolumePaged(new StorageVolumesTableFilter { PageSize = 10 })).Data);
        Assert.Equal(("vol1", @"C:\ClusterStorage\vol1", 1000L, 600L, true), (volume.Name, volume.Path, volume.TotalSizeBytes, volume.UsedSizeBytes, volume.IsEmpty));

        volume.SizeBytesCapacity = 1600;
        await page.SaveStorageVolume(volume);
        Assert.Contains("1600", host.Body("ElraLia/ResizeStorageTiers"));
        Assert.Equal(1600L, (await page.GetStorageVolumeById(volume.Id)).SizeBytesCapacity);

        await page.DeleteStorageVolume(volume.Id);
        Assert.Contains("vol1", host.Body("ElraLia/RemoveVirtualDisk"));
        Assert.Empty((await page.GetStorageVolumePaged(new StorageVolumesTableFilter { PageSize = 10 })).Data);
    }

    [Fact]
    public async Task A_folder_of_the_server_holds_one_space_and_a_level_with_spaces_stays()
    {
        using var db = new EsDatabase();
        var (_, route) = StandIn();
        using var __ = route;
        var serviceId = SeedService(db);
        var otherServiceId = SeedService(db, "fs02");
        using var scope = db.Scope(1);
        var proxies = Proxies(scope);
        var spaces = SpacesPage(proxies);
        var levels = LevelsPage(proxies);
        var levelId = await levels.SaveStorageSpaceLevel(new StorageSpaceLevelUi { Name = "Gold" }, []);
        await Assert.ThrowsAnyAsync<Exception>(() => levels.SaveStorageSpaceLevel(new StorageSpaceLevelUi { Name = "Gold" }, []));
        await spaces.SaveStorageSpace(Space(serviceId, levelId, "Gold 1", @"D:\Spaces\Gold"));

        await Assert.ThrowsAnyAsync<Exception>(() => spaces.SaveStorageSpace(Space(serviceId, levelId, "Inside", @"D:\Spaces\Gold\acme")));
        await Assert.ThrowsAnyAsync<Exception>(() => spaces.SaveStorageSpace(Space(serviceId, levelId, "Around", @"d:\spaces\")));
        await spaces.SaveStorageSpace(Space(otherServiceId, levelId, "Gold 2", @"D:\Spaces\Gold"));
        var serverId = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Services.Single(s => s.ServiceID == serviceId).ServerID;
        Assert.True(await proxies.ElraLia.CheckIsStorageSpacePathInUseAsync(serverId, @"D:\Spaces\Gold\x", 0));
        Assert.False(await proxies.ElraLia.CheckIsStorageSpacePathInUseAsync(serverId, @"D:\Spaces\Gold\x", serviceId));

        Assert.False((await proxies.ElraLia.RemoveStorageSpaceLevelAsync(levelId)).IsSuccess);
        Assert.Equal(2, (await proxies.ElraLia.GetStorageSpacesByLevelIdAsync(levelId)).Length);

        var page = await spaces.GetStorageSpacePaged(new StorageSpacesTableFilter { FilterColumn = "Name", FilterValue = "%2", PageSize = 10 });
        Assert.Equal(("Gold 2", 1), (Assert.Single(page.Data).Name, page.Total));
        var second = await spaces.GetStorageSpacePaged(new StorageSpacesTableFilter { OrderBy = "Name DESC", PageSize = 1, PageIndex = 1 });
        Assert.Equal(("Gold 1", 2), (Assert.Single(second.Data).Name, second.Total));
    }
}
