using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Virtualization;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A customer's virtual machines through the Enterprise Server's virtualization service and Core.Server on loopback,
/// to a recording Hyper-V provider: two machines made from a template and listed, one started, stopped and
/// snapshotted; a machine with no name refused; the plan's VPS quotas. The tests make the service in the request
/// scope instead of going through the portal's VirtualMachinesController.
/// </summary>
[Collection("PowerShell module path")]
public class VirtualizationServiceTests : IAsyncLifetime
{
    private const string Password = "vps-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;
    private string _host = null!;

    public async Task InitializeAsync()
    {
        // Port 0: the server takes a free port itself (a port probed first could be taken by another test meanwhile).
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        if (_host != null)
            Directory.Delete(_host, true);
    }

    /// <summary>Customer alpha's space on this Core.Server's Hyper-V service, with the plan's VPS quotas (the catalogue's, unlimited unless given).</summary>
    private (int Alpha, int Space, int Service) Seed(EsDatabase db, params (string Name, int Value)[] quotas) => Seed(db, typeof(RecordingVirtualization), quotas);

    private (int Alpha, int Space, int Service) Seed(EsDatabase db, Type providerType, params (string Name, int Value)[] quotas)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var groupId = context.Quotas.Single(q => q.QuotaName == "VPS2016.NumberOfVirtualNetworks").GroupID;
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "hv01", ServerUrl = _url, Password = Password };
        var provider = new ProvidersEntity { GroupID = groupId, ProviderName = "HyperV2012R2", DisplayName = "Hyper-V", ProviderType = providerType.AssemblyQualifiedName };
        context.AddRange(alpha, server, provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Hyper-V" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = groupId });
        // The host's folders: the OS templates (with the template's disk file) and the machines' root folder.
        _host = Directory.CreateTempSubdirectory("hyperv-host-").FullName;
        File.WriteAllBytes(Path.Combine(_host, "win2022.vhdx"), new byte[4096]);
        context.ServiceProperties.AddRange(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "OsTemplatesPath", PropertyValue = _host },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "RootFolder", PropertyValue = Path.Combine(_host, "vms") });
        // The plan gives the VPS quotas of the catalogue, unlimited unless a test names them.
        var plan = new[] { "ServersNumber", "ManagingAllowed", "CpuNumber", "Ram", "Hdd", "SnapshotsNumber", "StartShutdownAllowed", "PauseResumeAllowed" }.ToDictionary(q => "VPS2016." + q, _ => -1);
        foreach (var (name, value) in quotas)
            plan[name] = value;
        foreach (var (name, value) in plan)
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == name).QuotaID, QuotaValue = value });
        context.SaveChanges();
        return (alpha.UserID, space.PackageID, service.ServiceID);
    }

    private static VirtualizationServerController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<VirtualizationServerController>(scope.ServiceProvider);

    private static IntResultOf Create(VirtualizationServerController vps, int space, string name, VmTemplate t, int ramMb = 0)
    {
        RecordingProvider.SetAnswer<RecordingVirtualization>(nameof(RecordingVirtualization.CreateVirtualMachine),
            new VirtualMachine { VirtualMachineId = "vm-" + name });
        var r = vps.CreateVirtualMachine(space, "", name, t.FileTemplateName, "P@ssw0rd!", null!,
            int.Parse(t[VmTemplateParameterKey.CpuCores].Value), ramMb > 0 ? ramMb : int.Parse(t[VmTemplateParameterKey.RamSize].Value),
            int.Parse(t[VmTemplateParameterKey.HddSize].Value), 0, 0, int.Parse(t[VmTemplateParameterKey.Snapshots].Value),
            false, false, true, 0, false, [], 0, false, [], true, new VirtualMachine(), [], null!);
        return new(r.IsSuccess, r.Value, string.Join(";", r.ErrorCodes));
    }

    private record IntResultOf(bool Ok, int Id, string Errors);

    private static int Template(EsDatabase db, int serviceId)
    {
        using var scope = db.Scope(1, UserRole.Administrator);
        var t = new VmTemplate { Name = "Windows 2022 small", FileTemplateName = "win2022.vhdx", ServiceId = serviceId };
        t[VmTemplateParameterKey.CpuCores].Value = "2";
        t[VmTemplateParameterKey.RamSize].Value = "2048";
        t[VmTemplateParameterKey.HddSize].Value = "40";
        t[VmTemplateParameterKey.Snapshots].Value = "1";
        return Service(scope).SetVmTemplate(t);
    }

    [Fact]
    public void Two_machines_are_made_from_a_template_and_listed_and_one_is_started_stopped_and_snapshotted()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId) = Seed(db);
        Template(db, serviceId);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var template = Assert.Single(vps.GetVmTemplatesByPackageId(space));

        var web = Create(vps, space, "web01", template);
        Assert.True(web.Ok, web.Errors);
        Assert.True(Create(vps, space, "db01", template).Ok);
        var sent = (VirtualMachine)RecordingProvider.CallOf<RecordingVirtualization>(nameof(RecordingVirtualization.CreateVirtualMachine))![1]!;
        Assert.Equal(("db01", "win2022.vhdx", 2048L), (sent.Name, sent.OperatingSystemTemplate, sent.RamSize));

        var list = vps.GetVirtualMachines(space, "", "", "", 0, 10, false);
        Assert.Equal(new[] { "db01", "web01" }, list.Items.Select(i => i.ItemName));
        Assert.Equal("alpha", list.Items[0].Username);

        Assert.True(vps.ChangeVirtualMachineState(web.Id, VirtualMachineRequestedState.Start).IsSuccess);
        Assert.Equal(new object?[] { "vm-web01", VirtualMachineRequestedState.Start }, RecordingProvider.CallOf<RecordingVirtualization>(nameof(RecordingVirtualization.ChangeVirtualMachineState)));
        Assert.True(vps.ChangeVirtualMachineState(web.Id, VirtualMachineRequestedState.TurnOff).IsSuccess);
        Assert.Equal(VirtualMachineRequestedState.TurnOff, RecordingProvider.CallOf<RecordingVirtualization>(nameof(RecordingVirtualization.ChangeVirtualMachineState))![1]);
        RecordingProvider.SetAnswer<RecordingVirtualization>(nameof(RecordingVirtualization.GetVirtualMachineSnapshots), Array.Empty<VirtualMachineSnapshot>());
        Assert.True(vps.CreateSnapshot(web.Id).IsSuccess);
        Assert.Equal("vm-web01", RecordingProvider.CallOf<RecordingVirtualization>(nameof(RecordingVirtualization.CreateSnapshot))![0]);
    }

    [Fact]
    public void On_the_Hyper_V_provider_and_the_stand_in_module_two_machines_are_made_and_one_is_started_stopped_snapshotted_and_deleted()
    {
        // Core.Server's runspaces find the stand-in Hyper-V module (stubs/HyperV.PowerShell) by PSModulePath, as README starts it.
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "HyperV.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        // The process's module path is put back after, so ProviderFamilyTests (same collection) meet no Hyper-V module.
        var modulePath = Environment.GetEnvironmentVariable("PSModulePath");
        Environment.SetEnvironmentVariable("PSModulePath", string.Join(Path.PathSeparator, new[] { "HyperV", "Storage" }.Select(m => Path.Combine(root, "stubs", m + ".PowerShell"))));
        Environment.SetEnvironmentVariable("HYPERV_STUB_DATA", Path.Combine(Path.GetTempPath(), "hyperv-" + Guid.NewGuid() + ".json"));
        try
        {
            MachinesOnTheStandInModule();
        }
        finally
        {
            Environment.SetEnvironmentVariable("PSModulePath", modulePath);
        }
    }

    private void MachinesOnTheStandInModule()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId) = Seed(db, typeof(TalleRex.Core.Providers.Virtualization.HyperV.HyperV2016));
        Template(db, serviceId);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var template = vps.GetVmTemplatesByPackageId(space)[0];

        var web = Create(vps, space, "web01", template);
        Assert.True(web.Ok, web.Errors);
        Assert.True(Create(vps, space, "db01", template).Ok);
        Assert.Equal(new[] { "db01", "web01" }, vps.GetVirtualMachines(space, "", "", "", 0, 10, false).Items.Select(i => i.ItemName));
        Assert.Equal((2, 2048L), (vps.GetVirtualMachineGeneralDetails(web.Id).CpuCores, vps.GetVirtualMachineGeneralDetails(web.Id).RamSize));

        Assert.True(vps.ChangeVirtualMachineState(web.Id, VirtualMachineRequestedState.Start).IsSuccess);
        Assert.Equal(VirtualMachineState.Running, vps.GetVirtualMachineGeneralDetails(web.Id).State);
        // The General tab's thumbnail (WMI through Get-CimInstance and Invoke-CimMethod): a running machine's screen as PNG.
        Assert.Equal(0x89, vps.GetVirtualMachineThumbnail(web.Id, ThumbnailSize.Large)[0]);
        // Its charts (resource metering through Measure-VM): the memory in MB.
        Assert.Equal(2048m, Assert.Single(vps.GetPerformanceMetrics(web.Id, "", PerformanceMetricCounter.MemoryUsage)).Value);
        // The grid's "Shutdown save state" (Save-VM).
        Assert.True(vps.ChangeVirtualMachineState(web.Id, VirtualMachineRequestedState.Save).IsSuccess);
        Assert.Equal(VirtualMachineState.Saved, vps.GetVirtualMachineGeneralDetails(web.Id).State);
        Assert.True(vps.ChangeVirtualMachineState(web.Id, VirtualMachineRequestedState.TurnOff).IsSuccess);
        Assert.Equal(VirtualMachineState.Off, vps.GetVirtualMachineGeneralDetails(web.Id).State);
        Assert.Null(vps.GetVirtualMachineThumbnail(web.Id, ThumbnailSize.Large));
        Assert.True(vps.CreateSnapshot(web.Id).IsSuccess);
        var snapshot = Assert.Single(vps.GetVirtualMachineSnapshots(web.Id));
        Assert.Equal(("web01 - (", null), (snapshot.Name[..9], snapshot.ParentId));
        // The template gives one snapshot: a second is refused.
        Assert.Equal(VirtualizationServerController.ErrorSnapshotsQuota, Assert.Single(vps.CreateSnapshot(web.Id).ErrorCodes));
        Assert.True(vps.DeleteVirtualMachine(web.Id, false, false, null!).IsSuccess);
        Assert.Equal("db01", Assert.Single(vps.GetVirtualMachines(space, "", "", "", 0, 10, false).Items).ItemName);
    }

    /// <summary>
    /// Machine web01 made on the stand-in modules (Hyper-V, and Storage for the mounted disk) from the OS template of the
    /// administrator's VPS policy, with a 2 GB disk, the service's external switch and 2 of the space's addresses; the check
    /// gets the service, the machine's item and the host's store.
    /// </summary>
    private void OnTheStandIn(Action<VirtualizationServerController, int, System.Text.Json.Nodes.JsonNode> check)
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "HyperV.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        var (modulePath, store) = (Environment.GetEnvironmentVariable("PSModulePath"), Path.Combine(Path.GetTempPath(), "hyperv-" + Guid.NewGuid() + ".json"));
        File.WriteAllText(store, """{ "Switches": [ { "Id": "sw-ext", "Name": "External", "SwitchType": "External" } ] }""");
        Environment.SetEnvironmentVariable("PSModulePath", string.Join(Path.PathSeparator, new[] { "HyperV", "Storage" }.Select(m => Path.Combine(root, "stubs", m + ".PowerShell"))));
        Environment.SetEnvironmentVariable("HYPERV_STUB_DATA", store);
        try
        {
            using var db = new EsDatabase();
            var (alpha, space, serviceId) = Seed(db, typeof(TalleRex.Core.Providers.Virtualization.HyperV.HyperV2016), ("VPS2016.ExternalNetworkEnabled", 1));
            using (var setup = db.Scope(1))
            {
                var context = setup.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
                context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = "ExternalNetworkId", PropertyValue = "sw-ext" });
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.VPS_POLICY, PropertyName = UserSettings.VPS_POLICY_OS_TEMPLATES,
                    PropertyValue = new TalleRex.Providers.Base.Virtualization.Config.ConfigFile([new TalleRex.Providers.Base.Virtualization.Config.LibraryItem
                        { Name = "Windows 2022", Path = "win2022.vhdx", ProcessVolume = 0, ProvisionAdministratorPassword = true }]).Xml });
                var (a, b) = (new IPAddressesEntity { ExternalIP = "203.0.113.10" }, new IPAddressesEntity { ExternalIP = "203.0.113.11" });
                context.IPAddresses.AddRange(a, b);
                context.SaveChanges();
                context.PackageIPAddresses.AddRange(new PackageIPAddressesEntity { PackageID = space, AddressID = a.AddressID }, new PackageIPAddressesEntity { PackageID = space, AddressID = b.AddressID });
                context.SaveChanges();
            }
            using var scope = db.Scope(alpha, UserRole.User);
            var vps = Service(scope);
            var made = vps.CreateVirtualMachine(space, "", "web01", "win2022.vhdx", "P@ssw0rd!", null!, 2, 2048, 2, 0, 0, 1, false, false, true,
                2, true, [], 0, false, [], true, new VirtualMachine(), [], null!);
            Assert.True(made.IsSuccess, string.Join(";", made.ErrorCodes));
            check(vps, made.Value, System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(store))!);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PSModulePath", modulePath);
            File.Delete(store);
        }
    }

    /// <summary>The host's record of the disk file: its size and its (one) partition's.</summary>
    private static (long Size, long Partition) Disk(System.Text.Json.Nodes.JsonNode host, string path)
    {
        var vhd = host["Vhds"]!.AsArray().Single(v => (string?)v!["Path"] == path)!;
        return ((long)vhd["Size"]!, (long)vhd["Partitions"]![0]!["Size"]!);
    }

    [Fact]
    public void A_machine_from_the_wizard_gets_the_templates_disk_grown_an_adapter_on_the_external_switch_its_addresses_and_the_password()
    {
        OnTheStandIn((vps, web, host) =>
        {
            var disk = Path.Combine(_host, "vms", "web01", "web01.vhdx");
            var vm = host["Vms"]![0]!;
            Assert.Equal(disk, (string?)vm["VHDPath"]);
            Assert.Equal((2L << 30, 2L << 30), Disk(host, disk));
            var adapter = Assert.Single(vps.GetVirtualMachineNetworkingDetails(web));
            Assert.Equal("External", adapter.SwitchName);
            Assert.Equal(new[] { "203.0.113.10", "203.0.113.11" }, vps.GetExternalNetworkAdapterDetails(web).IPAddresses.Select(a => a.IPAddress));
            Assert.Equal(("AdministratorPassword", "P@ssw0rd!"), ((string?)vm["KvpItems"]![0]!["Name"], (string?)vm["KvpItems"]![0]!["Data"]));
        });
    }

    [Fact]
    public void A_larger_disk_on_the_configuration_page_grows_the_machines_disk_and_volume_and_a_smaller_one_is_refused()
    {
        OnTheStandIn((vps, web, _) =>
        {
            Assert.True(vps.UpdateVirtualMachineConfiguration(web, 2, 2048, 3, 0, 0, 1, false, false, true, new VirtualMachine()).IsSuccess);
            Assert.Equal(VirtualizationServerController.ErrorHddDecrease,
                Assert.Single(vps.UpdateVirtualMachineConfiguration(web, 2, 2048, 1, 0, 0, 1, false, false, true, new VirtualMachine()).ErrorCodes));
            var host = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("HYPERV_STUB_DATA")!))!;
            Assert.Equal((3L << 30, 3L << 30), Disk(host, Path.Combine(_host, "vms", "web01", "web01.vhdx")));
            Assert.Equal(3, vps.GetVirtualMachineItem(web).HddSize);
        });
    }

    [Fact]
    public void The_spaces_quotas_count_the_cores_RAM_and_disk_of_its_machines()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId) = Seed(db);
        Template(db, serviceId);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var template = vps.GetVmTemplatesByPackageId(space)[0];
        Assert.True(Create(vps, space, "web01", template).Ok);
        Assert.True(Create(vps, space, "db01", template).Ok);

        var packages = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Packages.IPackageController>();
        Assert.Equal((4, 4096, 80), (packages.GetPackageQuota(space, "VPS2016.CpuNumber").QuotaUsedValue,
            packages.GetPackageQuota(space, "VPS2016.Ram").QuotaUsedValue, packages.GetPackageQuota(space, "VPS2016.Hdd").QuotaUsedValue));
    }

    [Fact]
    public void A_machine_with_no_name_is_refused_by_the_page_and_by_the_service()
    {
        var page = new TalleRex.Core.WebPortal.Validators.Shared.PrincipalNameValidator(new NameLocalizer(), 15)
            .Validate(new TalleRex.Core.WebPortal.Dto.Shared.PrincipalName { Name = "", Domain = "alpha.test" });
        Assert.Equal("NameNotEmpty", Assert.Single(page.Errors).ErrorMessage);

        using var db = new EsDatabase();
        var (alpha, space, serviceId) = Seed(db);
        Template(db, serviceId);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var refused = Create(vps, space, " ", vps.GetVmTemplatesByPackageId(space)[0]);
        Assert.Equal((false, VirtualizationServerController.ErrorHostNameMissing), (refused.Ok, refused.Errors));
        Assert.Empty(vps.GetVirtualMachines(space, "", "", "", 0, 10, false).Items);
    }

    [Fact]
    public void The_plans_VPS_quotas_refuse_a_machine_over_the_count_or_the_RAM_and_a_start_it_forbids()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId) = Seed(db, ("VPS2016.ServersNumber", 2), ("VPS2016.Ram", 5000), ("VPS2016.StartShutdownAllowed", 0));
        Template(db, serviceId);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var template = vps.GetVmTemplatesByPackageId(space)[0];

        var first = Create(vps, space, "a1", template);
        Assert.True(first.Ok, first.Errors);
        Assert.Equal(VirtualizationServerController.ErrorRamQuota, Create(vps, space, "a2", template, ramMb: 4096).Errors);
        Assert.True(Create(vps, space, "a3", template).Ok);
        Assert.Equal(VirtualizationServerController.ErrorServersQuota, Create(vps, space, "a4", template, ramMb: 1).Errors);
        Assert.Equal(VirtualizationServerController.ErrorStateNotAllowed,
            Assert.Single(vps.ChangeVirtualMachineState(first.Id, VirtualMachineRequestedState.Start).ErrorCodes));
    }

    private static VirtualNetworksController NetworksPage(IServiceScope scope, int userId, bool admin)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, _) = SignedIn(proxies, Claims(new UserInfo { UserId = userId, Username = admin ? "serveradmin" : "alpha", Role = admin ? UserRole.Administrator : UserRole.User },
            admin ? PeerPermContext.Admin : PeerPermContext.Customer));
        return new VirtualNetworksController(proxies, authorized, null!);
    }

    [Fact]
    public async Task An_administrator_hands_a_virtual_network_to_the_space_within_its_plan_and_the_customer_lists_it()
    {
        using var db = new EsDatabase();
        var (alpha, space, _) = Seed(db);
        using (var setup = db.Scope(1))
        {
            var context = setup.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var quota = context.Quotas.Single(q => q.QuotaName == "VPS2016.NumberOfVirtualNetworks");
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space, QuotaID = quota.QuotaID, QuotaValue = 1 });
            context.SaveChanges();
        }
        using (var scope = db.Scope(1))
        {
            var page = NetworksPage(scope, 1, admin: true);
            await page.CreateOrUpdateVirtualNetwork(new VirtualNetworkUi { Ip = "192.0.2.0/28", Vlan = 12, Comment = "web" });
            await page.CreateOrUpdateVirtualNetwork(new VirtualNetworkUi { Ip = "198.51.100.0/28", Vlan = 13, Comment = "db" });
            var all = scope.ServiceProvider.GetRequiredService<IVirtualizationServerController>().GetVirtualNetworks(null);
            await page.AllocateVirtualNetwork(space, new VirtualNetworkAllocationModel { NetworkId = all[0].Id });
            await Assert.ThrowsAnyAsync<Exception>(() => page.AllocateVirtualNetwork(space, new VirtualNetworkAllocationModel { NetworkId = all[1].Id }));
        }
        using var customer = db.Scope(alpha, UserRole.User);
        var listed = Assert.Single(await NetworksPage(customer, alpha, admin: false).GetVirtualNetworks(space));
        Assert.Equal(("192.0.2.0/28", 12), (listed.Ip, listed.Vlan));
        await Assert.ThrowsAnyAsync<Exception>(() => NetworksPage(customer, alpha, admin: false).DeleteVirtualNetwork(listed.Id));
    }

    [Fact]
    public void Private_addresses_come_from_the_services_network_and_a_new_configuration_keeps_within_the_RAM_quota()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId) = Seed(db, ("VPS2016.Ram", 5000));
        using (var setup = db.Scope(1))
        {
            var context = setup.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.ServiceProperties.AddRange(
                new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = "PrivateNetworkFormat", PropertyValue = "192.0.2.0/29" },
                new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = "PrivateDefaultGateway", PropertyValue = "192.0.2.1" });
            context.SaveChanges();
        }
        Template(db, serviceId);
        using var scope = db.Scope(alpha, UserRole.User);
        var service = scope.ServiceProvider.GetRequiredService<VirtualizationServerController>();
        IVirtualizationServerController vps = service;
        var template = vps.GetVmTemplatesByPackageId(space)[0];
        var web = Create(service, space, "web01", template);
        Assert.True(Create(service, space, "db01", template).Ok);

        Assert.True(vps.AddVirtualMachinePrivateIPAddresses(web.Id, true, 2, null!).IsSuccess);
        Assert.False(vps.AddVirtualMachinePrivateIPAddresses(web.Id, false, 0, ["192.0.2.9"]).IsSuccess);
        Assert.False(vps.AddVirtualMachinePrivateIPAddresses(web.Id, false, 0, ["192.0.2.2"]).IsSuccess);
        var addresses = vps.GetPrivateNetworkAdapterDetails(web.Id).IPAddresses;
        Assert.Equal(new[] { ("192.0.2.2", true), ("192.0.2.3", false) }, addresses.Select(a => (a.IPAddress, a.IsPrimary)));
        Assert.True(vps.DeleteVirtualMachinePrivateIPAddresses(web.Id, [addresses[0].AddressId]).IsSuccess);
        Assert.Equal(("192.0.2.3", true), vps.GetPackagePrivateIPAddresses(space).Select(a => (a.IPAddress, a.IsPrimary)).Single());

        Assert.True(vps.UpdateVirtualMachineConfiguration(web.Id, 2, 2900, 40, 0, 0, 1, false, false, true, new VirtualMachine()).IsSuccess);
        Assert.Equal(VirtualizationServerController.ErrorRamQuota,
            Assert.Single(vps.UpdateVirtualMachineConfiguration(web.Id, 2, 3000, 40, 0, 0, 1, false, false, true, new VirtualMachine()).ErrorCodes));
        Assert.Equal(2900, vps.GetVirtualMachineItem(web.Id).RamSize);
    }

    [Fact]
    public void A_custom_private_network_with_an_empty_format_gives_the_machine_its_address_and_shows_in_its_details()
    {
        using var db = new EsDatabase();
        var (alpha, space, serviceId) = Seed(db);
        using (var setup = db.Scope(1))
        {
            // The settings page's "Custom" choice: an empty format, the address and the mask typed in.
            var context = setup.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.ServiceProperties.AddRange(
                new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = "PrivateNetworkFormat", PropertyValue = "" },
                new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = "PrivateIPAddress", PropertyValue = "10.20.0.0" },
                new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = "PrivateSubnetMask", PropertyValue = "255.255.255.0" });
            context.SaveChanges();
        }
        Template(db, serviceId);
        using var scope = db.Scope(alpha, UserRole.User);
        var vps = Service(scope);
        var web = Create(vps, space, "web01", vps.GetVmTemplatesByPackageId(space)[0]);

        Assert.True(vps.AddVirtualMachinePrivateIPAddresses(web.Id, false, 0, ["10.20.0.7"]).IsSuccess);
        Assert.False(vps.AddVirtualMachinePrivateIPAddresses(web.Id, false, 0, ["10.20.1.7"]).IsSuccess);
        var details = vps.GetPrivateNetworkAdapterDetails(web.Id);
        Assert.Equal(("10.20.0.0/255.255.255.0", "10.20.0.7"), (details.NetworkFormat, Assert.Single(details.IPAddresses).IPAddress));
    }

    [Fact]
    public async Task The_VM_templates_page_offers_the_Hyper_V_service_that_it_asks_for_as_VPS()
    {
        using var db = new EsDatabase();
        var (_, _, serviceId) = Seed(db);
        using var scope = db.Scope(1);
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, _) = SignedIn(proxies, Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin));
        var page = new TalleRex.Core.WebPortal.Server.Controllers.Settings.VirtualMachinesController(proxies, authorized, null!, null!, null!);
        Assert.Equal(serviceId, Assert.Single(await page.GetVirtualPrivateServers()).ServiceId);

        // The OS templates that the page offers for a new VM template are those of the administrator's VPS policy.
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.VPS_POLICY, PropertyName = UserSettings.VPS_POLICY_OS_TEMPLATES,
            PropertyValue = new TalleRex.Providers.Base.Virtualization.Config.ConfigFile([new TalleRex.Providers.Base.Virtualization.Config.LibraryItem { Name = "Windows 2022", Path = "win2022.vhdx" }]).Xml });
        context.SaveChanges();
        var os = Assert.Single(await page.GetOperatingSystemTemplatesByServiceId(serviceId));
        Assert.Equal(("win2022.vhdx", "Windows 2022"), (os.Key, os.Value));
    }

    private sealed class NameLocalizer : Microsoft.Extensions.Localization.IStringLocalizer<TalleRex.Core.WebPortal.Validators.Shared.PrincipalNameValidator>
    {
        public Microsoft.Extensions.Localization.LocalizedString this[string name] => new(name, name, true);
        public Microsoft.Extensions.Localization.LocalizedString this[string name, params object[] arguments] => new(name, name, true);
        public IEnumerable<Microsoft.Extensions.Localization.LocalizedString> GetAllStrings(bool includeParentCultures) => [];
    }
}
