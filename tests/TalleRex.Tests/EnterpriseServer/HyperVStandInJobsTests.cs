using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Virtualization;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A machine's jobs past its making, through the Enterprise Server's virtualization service and Core.Server on loopback
/// to the Hyper-V provider (HyperV2016), whose runspaces find the stand-in module (stubs/HyperV.PowerShell) by
/// PSModulePath as README starts Core.Server: its details, rename, DVD, snapshots, export, the host's switches and
/// replication. Each test keeps the host in a JSON file of its own.
/// </summary>
[Collection("PowerShell module path")]
public class HyperVStandInJobsTests : IAsyncLifetime
{
    private const string Password = "hv-jobs-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;
    private string? _modulePath;
    private readonly string _store = Path.Combine(Path.GetTempPath(), "hyperv-jobs-" + Guid.NewGuid() + ".json");
    private readonly string _host = Path.Combine(Path.GetTempPath(), "hyperv-jobs-host-" + Guid.NewGuid());

    public async Task InitializeAsync()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "HyperV.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        // The process's module path is put back after, so the other tests of the collection meet no Hyper-V module.
        _modulePath = Environment.GetEnvironmentVariable("PSModulePath");
        Environment.SetEnvironmentVariable("PSModulePath", string.Join(Path.PathSeparator, new[] { "HyperV", "Storage" }.Select(m => Path.Combine(root, "stubs", m + ".PowerShell"))));
        Environment.SetEnvironmentVariable("HYPERV_STUB_DATA", _store);
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable("PSModulePath", _modulePath);
        File.Delete(_store);
        if (Directory.Exists(_host))
            Directory.Delete(_host, true);
    }

    /// <summary>Customer alpha's space on this Core.Server's Hyper-V service (and a second service, the replica host "hvreplica", that its ReplicaServerId names), its plan's VPS quotas unlimited.</summary>
    private (int Alpha, int Space, int Service, int Replica) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var groupId = context.Quotas.Single(q => q.QuotaName == "VPS2016.ServersNumber").GroupID;
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "hv01", ServerUrl = _url, Password = Password };
        var provider = new ProvidersEntity { GroupID = groupId, ProviderName = "HyperV2016", DisplayName = "Hyper-V", ProviderType = typeof(TalleRex.Core.Providers.Virtualization.HyperV.HyperV2016).AssemblyQualifiedName };
        context.AddRange(alpha, server, provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Hyper-V" };
        var replica = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Hyper-V replica" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, replica, space);
        context.SaveChanges();
        // The host's folders: the OS templates (with the template's disk file) and the machines' root folder.
        File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(_host).FullName, "win2022.vhdx"), new byte[4096]);
        context.ServiceProperties.AddRange(
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "OsTemplatesPath", PropertyValue = _host },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "RootFolder", PropertyValue = Path.Combine(_host, "vms") },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "ReplicaServerId", PropertyValue = replica.ServiceID.ToString() },
            new ServicePropertiesEntity { ServiceID = replica.ServiceID, PropertyName = "ServerName", PropertyValue = "hvreplica" });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = groupId });
        foreach (var quota in new[] { "ServersNumber", "CpuNumber", "Ram", "Hdd", "SnapshotsNumber", "ReplicationEnabled" })
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "VPS2016." + quota).QuotaID, QuotaValue = -1 });
        context.SaveChanges();
        return (alpha.UserID, space.PackageID, service.ServiceID, replica.ServiceID);
    }

    private static VirtualizationServerController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<VirtualizationServerController>(scope.ServiceProvider);

    /// <summary>A first-generation machine of 2 cores and 2 GB, the space's item id.</summary>
    private static int Create(VirtualizationServerController vps, int space, string name)
    {
        var r = vps.CreateVirtualMachine(space, "", name, "win2022.vhdx", "P@ssw0rd!", null!, 2, 2048, 40, 0, 0, 3,
            true, false, true, 0, false, [], 0, false, [], true, new VirtualMachine(), [], null!);
        Assert.True(r.IsSuccess, string.Join(";", r.ErrorCodes));
        return r.Value;
    }

    private static string VmId(IServiceScope scope, int itemId) => Service(scope).GetVirtualMachineItem(itemId).VirtualMachineId;

    [Fact]
    public void A_machines_details_show_its_adapter_DVD_drive_memory_and_BIOS_and_a_new_MAC_address_and_dynamic_memory_read_back()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var web = Create(vps, space, "web01");

        var adapter = Assert.Single(vps.GetVirtualMachineNetworkingDetails(web));
        Assert.Equal(("Network Adapter", true), (adapter.Name, adapter.DynamicMacAddressEnabled));
        vps.UpdateMacAddress(web, "Network Adapter", "00-15-5D-0A-0B-0C");
        Assert.True(vps.UpdateVirtualMachineConfiguration(web, 2, 2048, 40, 0, 0, 3, true, false, true,
            new VirtualMachine { DynamicMemory = new DynamicMemory { Enabled = true, Minimum = 512, Maximum = 4096, Buffer = 20, Priority = 50 } }).IsSuccess);

        using var admin = db.Scope(1);
        var full = Service(admin).GetVirtualMachineExtendedInfo(serviceId, VmId(admin, web));
        Assert.Equal(("web01", true, true, true), (full.Name, full.DvdDriveInstalled, full.NumLockEnabled, full.BootFromCD));
        Assert.Equal(("00155D0A0B0C", false), (full.Adapters[0].MacAddress, full.Adapters[0].DynamicMacAddressEnabled));
        Assert.Equal((true, 512, 4096, 20), (full.DynamicMemory.Enabled, full.DynamicMemory.Minimum, full.DynamicMemory.Maximum, full.DynamicMemory.Buffer));
        // An address that is not twelve hexadecimal digits is refused by the host.
        Assert.ThrowsAny<Exception>(() => vps.UpdateMacAddress(web, "Network Adapter", "00-15-5D"));
    }

    [Fact]
    public void A_machine_renamed_on_the_host_keeps_its_DVD_and_snapshots_under_the_new_name()
    {
        using var db = new EsDatabase();
        var (alpha, space, _, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var web = Create(vps, space, "web01");

        Assert.True(vps.UpdateVirtualMachineHostName(web, "shop01", true).IsSuccess);
        Assert.Equal(("shop01", "shop01"), (vps.GetVirtualMachineGeneralDetails(web).Name, vps.GetVirtualMachineItem(web).Name));
        Assert.True(vps.CreateSnapshot(web).IsSuccess);
        Assert.StartsWith("shop01 - (", Assert.Single(vps.GetVirtualMachineSnapshots(web)).Name);
    }

    [Fact]
    public void An_image_of_the_DVD_library_policy_is_inserted_read_back_and_ejected_and_a_missing_one_is_refused()
    {
        var iso = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid() + ".iso");
        File.WriteAllBytes(iso, [1, 2, 3]);
        try
        {
            using var db = new EsDatabase();
            var (alpha, space, _, _) = Seed(db);
            using (var setup = db.Scope(1))
            {
                var context = setup.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.VPS_POLICY, PropertyName = UserSettings.VPS_POLICY_DVD_LIBRARY,
                    PropertyValue = new ConfigFile([new LibraryItem { Name = "Tools", Path = iso }, new LibraryItem { Name = "Gone", Path = iso + ".gone" }]).Xml });
                context.SaveChanges();
            }
            using var scope = db.Scope(alpha, UserRole.User);
            var vps = Service(scope);
            var web = Create(vps, space, "web01");
            Assert.Null(vps.GetInsertedDvdDisk(web));

            var images = vps.GetLibraryDisks(web);
            Assert.Equal(new[] { "Tools", "Gone" }, images.Select(i => i.Name));
            Assert.True(vps.InsertDvdDisk(web, images[0].Path).IsSuccess);
            Assert.Equal(iso, vps.GetInsertedDvdDisk(web).Path);
            Assert.True(vps.EjectDvdDisk(web).IsSuccess);
            Assert.Null(vps.GetInsertedDvdDisk(web));

            var refused = Assert.Single(vps.InsertDvdDisk(web, images[1].Path).ErrorCodes);
            Assert.StartsWith(VirtualizationServerController.ErrorProvider, refused);
            Assert.Contains("was not found", refused);
            Assert.Null(vps.GetInsertedDvdDisk(web));
        }
        finally
        {
            File.Delete(iso);
        }
    }

    [Fact]
    public void A_snapshot_is_renamed_applied_with_the_settings_it_kept_and_deleted_with_its_children_moving_up()
    {
        using var db = new EsDatabase();
        var (alpha, space, _, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var web = Create(vps, space, "web01");

        Assert.True(vps.CreateSnapshot(web).IsSuccess);
        var first = Assert.Single(vps.GetVirtualMachineSnapshots(web));
        Assert.True(vps.RenameSnapshot(web, first.Id, "before update").IsSuccess);
        Assert.True(vps.UpdateVirtualMachineConfiguration(web, 4, 4096, 40, 0, 0, 3, true, false, true, new VirtualMachine()).IsSuccess);
        Assert.True(vps.CreateSnapshot(web).IsSuccess);
        var second = vps.GetVirtualMachineSnapshots(web).Single(s => s.Id != first.Id);
        Assert.Equal((first.Id, true), (second.ParentId, second.IsCurrent));

        Assert.True(vps.ApplySnapshot(web, first.Id).IsSuccess);
        Assert.Equal((2, 2048L), (vps.GetVirtualMachineGeneralDetails(web).CpuCores, vps.GetVirtualMachineGeneralDetails(web).RamSize));
        Assert.Equal(("before update", true), (vps.GetSnapshot(web, first.Id).Name, vps.GetSnapshot(web, first.Id).IsCurrent));

        Assert.True(vps.DeleteSnapshot(web, first.Id).IsSuccess);
        var left = Assert.Single(vps.GetVirtualMachineSnapshots(web));
        Assert.Equal((second.Id, null), (left.Id, left.ParentId));
        // A snapshot that the machine no longer has is refused.
        Assert.False(vps.RenameSnapshot(web, first.Id, "again").IsSuccess);
    }

    [Fact]
    public void A_machine_exported_on_deletion_leaves_its_export_folder_and_a_second_export_there_is_refused()
    {
        var exports = Path.Combine(Path.GetTempPath(), "hv-exports-" + Guid.NewGuid());
        try
        {
            using var db = new EsDatabase();
            var (alpha, space, _, _) = Seed(db);
            using var scope = db.Scope(alpha, UserRole.User);
            var vps = Service(scope);
            var web = Create(vps, space, "web01");
            var vmId = VmId(scope, web);

            Assert.True(vps.DeleteVirtualMachine(web, false, true, exports).IsSuccess);
            Assert.True(File.Exists(Path.Combine(exports, "web01", "Virtual Machines", vmId + ".json")));
            Assert.Empty(vps.GetVirtualMachines(space, "", "", "", 0, 10, false).Items);

            var again = Create(vps, space, "web01");
            Assert.False(vps.DeleteVirtualMachine(again, false, true, exports).IsSuccess);
            Assert.Single(vps.GetVirtualMachines(space, "", "", "", 0, 10, false).Items);
        }
        finally
        {
            if (Directory.Exists(exports))
                Directory.Delete(exports, true);
        }
    }

    [Fact]
    public void A_machine_imported_with_an_administrator_password_hands_it_to_the_host_for_the_guest()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var vmId = VmId(scope, Create(Service(scope), space, "web01"));

        using var admin = db.Scope(1);
        var imported = Service(admin).ImportVirtualMachine(space, serviceId, vmId, "", "Imp0rted!pw", true, true, true, true, false, null!, [], null!, 0);
        Assert.True(imported.IsSuccess, string.Join(";", imported.ErrorCodes));
        var host = System.Text.Json.JsonDocument.Parse(File.ReadAllText(_store)).RootElement.GetProperty("Vms")[0];
        Assert.Contains(host.GetProperty("KvpItems").EnumerateArray(),
            i => i.GetProperty("Name").GetString() == "AdministratorPassword" && i.GetProperty("Data").GetString() == "Imp0rted!pw");
    }

    [Fact]
    public void The_service_page_lists_the_hosts_external_switches()
    {
        // The host's switches as its administrator made them (the file's Switches).
        File.WriteAllText(_store, """
            { "Switches": [ { "Id": "5e1f0c2a-0000-4000-8000-000000000001", "Name": "Uplink", "SwitchType": "External" },
                            { "Id": "5e1f0c2a-0000-4000-8000-000000000002", "Name": "Lab", "SwitchType": "Private" } ] }
            """);
        using var db = new EsDatabase();
        var (_, _, serviceId, _) = Seed(db);
        using var admin = db.Scope(1);
        var external = Assert.Single(Service(admin).GetExternalSwitches(serviceId, ""));
        Assert.Equal(("Uplink", "External"), (external.Name, external.SwitchType));
    }

    [Fact]
    public void Replication_to_the_replica_host_is_enabled_paused_resumed_changed_and_removed_once_the_host_takes_replicas()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var web = Create(vps, space, "web01");
        var settings = new VmReplication { ReplicaFrequency = ReplicaFrequency.Minutes5, AdditionalRecoveryPoints = 2, VSSSnapshotFrequencyHour = 4, VhdToReplicate = [] };
        Assert.Null(vps.GetReplication(web));

        // The replica host doesn't take replicas yet: refused, and it is no replica server.
        Assert.Contains("is not enabled as a Replica server", Assert.Single(vps.SetVmReplication(web, settings).ErrorCodes));
        using (var admin = db.Scope(1))
        {
            Assert.Null(Service(admin).GetReplicaServer(serviceId, "hvreplica"));
            Assert.True(Service(admin).SetReplicaServer(serviceId, "hvreplica", "", @"D:\Replicas").IsSuccess);
            Assert.True(Service(admin).GetReplicaServer(serviceId, "hvreplica").Enabled);
        }

        Assert.True(vps.SetVmReplication(web, settings).IsSuccess);
        Assert.Equal((ReplicaFrequency.Minutes5, 2, 4), (vps.GetReplication(web).ReplicaFrequency, vps.GetReplication(web).AdditionalRecoveryPoints, vps.GetReplication(web).VSSSnapshotFrequencyHour));
        var info = vps.GetReplicationInfo(web);
        Assert.Equal((ReplicationState.Replicating, ReplicationHealth.Normal, "hvreplica", 1), (info.State, info.Health, info.ReplicaServerName, info.SuccessfulReplications));

        Assert.True(vps.PauseReplication(web).IsSuccess);
        Assert.Equal((ReplicationState.Suspended, ReplicationHealth.Warning), (vps.GetReplicationInfo(web).State, vps.GetReplicationInfo(web).Health));
        Assert.False(vps.PauseReplication(web).IsSuccess);
        Assert.True(vps.ResumeReplication(web).IsSuccess);
        Assert.True(vps.SetVmReplication(web, new VmReplication { ReplicaFrequency = ReplicaFrequency.Seconds30, VhdToReplicate = [] }).IsSuccess);
        Assert.Equal((ReplicaFrequency.Seconds30, 0), (vps.GetReplication(web).ReplicaFrequency, vps.GetReplication(web).AdditionalRecoveryPoints));

        Assert.True(vps.DisableVmReplication(web).IsSuccess);
        Assert.Null(vps.GetReplication(web));
        Assert.False(vps.DisableVmReplication(web).IsSuccess);
    }
}
