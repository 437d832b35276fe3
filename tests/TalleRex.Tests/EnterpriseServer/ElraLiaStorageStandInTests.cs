using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using UiFileSystem = TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces.VolumeFileSystem;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Storage Spaces Direct volumes from the volumes page through esElraLia to Core.Server on loopback, whose ElraLia 2016
/// provider runs the Storage, FailoverClusters and SmbShare stand-in modules on a cluster file (a 100 GB pool with a
/// mirror Performance and a parity Capacity tier template, a file server role, the ClusterStorage$ share).
/// </summary>
[Collection("PowerShell module path")]
public class ElraLiaStorageStandInTests : IAsyncLifetime
{
    private const string Password = "s2d-s3cret";
    private readonly string _cluster = Path.Combine(Path.GetTempPath(), "s2d-" + Guid.NewGuid() + ".json");
    private readonly string _clusterStorage = Path.Combine(Path.GetTempPath(), "ClusterStorage-" + Guid.NewGuid());
    private readonly string? _modulePath = Environment.GetEnvironmentVariable("PSModulePath");
    private WebApplication _core = null!;

    public async Task InitializeAsync()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "Storage.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        Environment.SetEnvironmentVariable("PSModulePath", string.Join(Path.PathSeparator, new[] { "Storage", "FailoverClusters", "SmbShare" }.Select(m => Path.Combine(root, "stubs", m + ".PowerShell"))));
        Environment.SetEnvironmentVariable("S2D_STUB_DATA", _cluster);
        Directory.CreateDirectory(_clusterStorage);
        File.WriteAllText(_cluster, new JsonObject
        {
            ["Pools"] = new JsonObject { ["S2D"] = new JsonObject { ["FriendlyName"] = "S2D", ["UniqueId"] = "P1", ["Size"] = 100L << 30 } },
            ["Tiers"] = new JsonObject
            {
                ["Performance"] = new JsonObject { ["FriendlyName"] = "Performance", ["ResiliencySettingName"] = "Mirror", ["MediaType"] = "SSD", ["Pool"] = "S2D", ["Size"] = 0 },
                ["Capacity"] = new JsonObject { ["FriendlyName"] = "Capacity", ["ResiliencySettingName"] = "Parity", ["MediaType"] = "HDD", ["Pool"] = "S2D", ["Size"] = 0 },
            },
            ["Groups"] = new JsonObject { ["fs01"] = new JsonObject { ["Name"] = "fs01", ["GroupType"] = "FileServer", ["OwnerNode"] = "node1" } },
            ["Shares"] = new JsonObject { ["ClusterStorage$"] = new JsonObject { ["Path"] = _clusterStorage } },
        }.ToJsonString());
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable("PSModulePath", _modulePath);
        Environment.SetEnvironmentVariable("S2D_STUB_DATA", null);
        File.Delete(_cluster);
        Directory.Delete(_clusterStorage, true);
    }

    /// <summary>An ElraLia 2016 service on this Core.Server with S2D on (its pool named; the cluster this host); its id.</summary>
    private int Seed(EsDatabase db, string? fileServers = null)
    {
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var server = new ServersEntity { ServerName = "cluster01", ServerUrl = _core.Urls.First() + "/", Password = Password };
        context.Add(server);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = context.Providers.Single(p => p.ProviderName == "ElraLia2016").ProviderID, ServiceName = "S2D" };
        context.Add(service);
        context.SaveChanges();
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "StoragePoolName", PropertyValue = "S2D" });
        if (fileServers != null)
            context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "FileServers", PropertyValue = fileServers });
        context.SaveChanges();
        return service.ServiceID;
    }

    private static StorageSpaceVolumesController Page(IServiceScope scope)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var admin = SignedIn(proxies, Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin)).Item1;
        return new StorageSpaceVolumesController(proxies, admin, proxies);
    }

    private JsonNode Cluster() => JsonNode.Parse(File.ReadAllText(_cluster))!;

    [Fact]
    public async Task A_tiered_volume_is_made_in_the_pool_listed_and_renamed_another_removed_and_one_past_the_pool_refused()
    {
        using var db = new EsDatabase();
        var serviceId = Seed(db);
        using var scope = db.Scope(1);
        var page = Page(scope);

        Assert.Equal(66L << 30, (await page.GetStorageTiersInfo(serviceId)).CapacityTierInfo.PhysicalFreeSize);
        await page.CreateStorageVolume(new StorageVolumeUi { Name = "vol1", ServiceId = serviceId, FileSystem = UiFileSystem.CsvFs, SizeBytesPerformance = 1L << 30, SizeBytesCapacity = 2L << 30 });
        await page.CreateStorageVolume(new StorageVolumeUi { Name = "vol2", ServiceId = serviceId, FileSystem = UiFileSystem.CsvFs, SizeBytesCapacity = 1L << 30 });
        Assert.Equal(2L << 30, Cluster()["Tiers"]!["vol1-Capacity"]!["Size"]!.GetValue<long>());
        var listed = (await page.GetStorageVolumePaged(new StorageVolumesTableFilter { PageSize = 10 })).Data;
        Assert.Equal([("vol1", _clusterStorage + @"\vol1", 3L << 30), ("vol2", _clusterStorage + @"\vol2", 1L << 30)], listed.Select(v => (v.Name, v.Path, v.TotalSizeBytes)));
        Assert.True((await page.GetStorageSpaceDirectInfo(serviceId)).PhysicalAllocatedSize > 0);

        var vol1 = listed[0];
        vol1.Name = "vol9";
        await page.SaveStorageVolume(vol1);
        var cluster = Cluster();
        Assert.NotNull(cluster["Tiers"]!["vol9-Performance"]);
        Assert.NotNull(cluster["VirtualDisks"]!["vol9"]);
        Assert.NotNull(cluster["Resources"]!["Cluster Virtual Disk (vol9)"]);
        Assert.Equal("vol9", (await page.GetStorageVolumeById(vol1.Id)).Name);

        await page.DeleteStorageVolume(listed[1].Id);
        Assert.Null(Cluster()["VirtualDisks"]!["vol2"]);

        var refused = await Assert.ThrowsAnyAsync<Exception>(() => page.CreateStorageVolume(new StorageVolumeUi { Name = "big", ServiceId = serviceId, FileSystem = UiFileSystem.CsvFs, SizeBytesCapacity = 90L << 30 }));
        Assert.Contains("Not enough available capacity", refused.Message);
    }

    [Fact]
    public async Task A_volume_that_is_not_a_cluster_shared_one_goes_to_the_services_file_server_role()
    {
        using var db = new EsDatabase();
        var serviceId = Seed(db, "fs01");
        using var scope = db.Scope(1);
        var page = Page(scope);
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        Assert.True(await proxies.ElraLia.IsFileServerAsync(serviceId, "", "fs01"));
        Assert.False(await proxies.ElraLia.IsFileServerAsync(serviceId, "", "fs02"));

        await page.CreateStorageVolume(new StorageVolumeUi { Name = "data", ServiceId = serviceId, FileSystem = UiFileSystem.Ntfs, SizeBytesCapacity = 1L << 30 });
        Assert.Equal("fs01", Cluster()["Resources"]!["Cluster Virtual Disk (data)"]!["OwnerGroup"]!.GetValue<string>());
        Assert.Equal("C", Cluster()["Volumes"]!["data"]!["DriveLetter"]!.GetValue<string>());
    }

    [Fact]
    public async Task A_grown_volume_gets_its_data_partition_grown_to_the_disk()
    {
        using var db = new EsDatabase();
        var serviceId = Seed(db);
        using var scope = db.Scope(1);
        var page = Page(scope);
        await page.CreateStorageVolume(new StorageVolumeUi { Name = "vol1", ServiceId = serviceId, FileSystem = UiFileSystem.CsvFs, SizeBytesPerformance = 1L << 30, SizeBytesCapacity = 2L << 30 });
        var volume = (await page.GetStorageVolumePaged(new StorageVolumesTableFilter { PageSize = 10 })).Data.Single();

        volume.SizeBytesCapacity = 4L << 30;
        await page.SaveStorageVolume(volume);
        // The volume listed at its disk's 5 GB less the reserved partition.
        Assert.Equal((5L << 30) - (16L << 20), (await page.GetStorageVolumePaged(new StorageVolumesTableFilter { PageSize = 10 })).Data.Single().TotalSizeBytes);
    }
}
