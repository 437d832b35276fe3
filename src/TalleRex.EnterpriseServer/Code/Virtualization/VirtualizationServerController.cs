using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;
using Web = TalleRex.EnterpriseServer.Code.WebServers.WebServerController;

namespace TalleRex.EnterpriseServer.Code.Virtualization;

/// <summary>
/// A space's virtual machines on the Hyper-V provider of its VPS service, through Core.Server. Each machine is a
/// service item of the space (typed by <see cref="VirtualMachine"/>); the host's machine id and the hardware it was
/// given are the item's properties, so the space's quotas are counted without asking the host. VM templates are the
/// VmTemplates rows that the settings pages keep. Not all members of <see cref="IVirtualizationServerController"/>
/// are written yet, so the class does not declare it.
/// </summary>
public partial class VirtualizationServerController
{
    public const string QuotaServersNumber = "VPS2016.ServersNumber";
    public const string QuotaCpuNumber = "VPS2016.CpuNumber";
    public const string QuotaRam = "VPS2016.Ram";
    public const string QuotaHdd = "VPS2016.Hdd";
    public const string QuotaSnapshotsNumber = "VPS2016.SnapshotsNumber";

    public const string ErrorHostNameMissing = "VPS_CREATE_HOSTNAME_MISSING";
    public const string ErrorTemplateMissing = "VPS_CREATE_OS_TEMPLATE_MISSING";
    public const string ErrorNoVpsService = "VPS_NO_SERVICE";
    public const string ErrorServersQuota = "VPS_QUOTA_SERVERS_NUMBER_EXCEEDED";
    public const string ErrorCpuQuota = "VPS_QUOTA_CPU_NUMBER_EXCEEDED";
    public const string ErrorRamQuota = "VPS_QUOTA_RAM_EXCEEDED";
    public const string ErrorHddQuota = "VPS_QUOTA_HDD_EXCEEDED";
    public const string ErrorSnapshotsQuota = "VPS_QUOTA_SNAPSHOTS_EXCEEDED";
    public const string ErrorStateNotAllowed = "VPS_CHANGE_STATE_NOT_ALLOWED";
    public const string ErrorProvider = "VPS_PROVIDER_ERROR";

    /// <summary>The resource groups a Hyper-V service may be filed under, the seeded one first.</summary>
    internal static readonly string[] VpsGroups = [ResourceGroups.VirtualPrivateServers, "VPS2016", "VPS2012", "VPS"];

    private const string VmIdProperty = "VirtualMachineId";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IPackageController _packages;

    public VirtualizationServerController(EnterpriseServerContext db, SecurityContext security, IPackageController packages)
    {
        _db = db;
        _security = security;
        _packages = packages;
    }

    #region Records

    private int VmTypeId => SpaceItems.TypeId(_db, typeof(VirtualMachine), ResourceGroups.VirtualPrivateServers);

    /// <summary>The space's Hyper-V service, 0 when its plan gives none.</summary>
    internal static int VpsServiceId(EnterpriseServerContext db, int packageId) =>
        VpsGroups.Select(g => ServiceProxyFactory.GetPackageServiceId(db, packageId, g)).FirstOrDefault(id => id != 0);

    private VirtualizationServerProxy Proxy(int serviceId) => ServiceProxyFactory.GetServiceProxy<VirtualizationServerProxy>(_db, serviceId);

    private static int Int(Dictionary<string, string> properties, string name) =>
        int.TryParse(properties.GetValueOrDefault(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;

    private static string Text(int value) => value.ToString(CultureInfo.InvariantCulture);

    /// <summary>The machine's item and its host id, for a caller that may read it (or change it, for <paramref name="write"/>).</summary>
    private (ServiceItemsEntity Item, string VmId) DemandMachine(int itemId, bool write = false)
    {
        var item = Web.DemandItem(_db, _security, itemId, VmTypeId, write);
        return (item, SpaceItems.Properties(_db, itemId).GetValueOrDefault(VmIdProperty) ?? "");
    }

    /// <summary>A failed result with the code, and the exception's message after it.</summary>
    private static T Fail<T>(string code, Exception? ex = null) where T : ResultObject, new()
    {
        var result = new T();
        result.AddError(code, ex);
        return result;
    }

    /// <summary>The host's job result carries no failure state (a failure comes back as the call's error), so an answer is success.</summary>
    private static ResultObject FromJob(JobResult? job) => new() { IsSuccess = true, AdditionalInfo = job?.Job?.Id! };

    /// <summary>Sends a machine change to the provider; the item must be writable by the caller.</summary>
    private ResultObject OnMachine(int itemId, Func<VirtualizationServerProxy, string, JobResult?> change)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var vmId = SpaceItems.Properties(_db, itemId).GetValueOrDefault(VmIdProperty) ?? "";
        try
        {
            return FromJob(change(Proxy(item.ServiceID ?? 0), vmId));
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
    }

    /// <summary>Null when the space's plan allows the total, else the quota's error code; a quota the plan lacks is unlimited.</summary>
    private string? OverQuota(int packageId, string quotaName, int used, int adding, string error)
    {
        var quota = _packages.GetPackageQuota(packageId, quotaName);
        if (quota == null || quota.QuotaAllocatedValue == -1)
            return null;
        return used + adding > quota.QuotaAllocatedValue ? error : null;
    }

    #endregion

    #region Machines

    public VirtualMachineMetaItemsPaged GetVirtualMachines(int packageId, string filterColumn, string filterValue, string sortColumn,
        int startRow, int maximumRows, bool recursive)
    {
        var items = Web.PackageItems(_db, _security, packageId, recursive, VmTypeId);
        var spaces = items.Select(i => i.PackageID).Distinct().ToList();
        var owners = (from p in _db.Packages
                      join u in _db.Users on p.UserID equals u.UserID
                      where spaces.Contains(p.PackageID)
                      select new { p.PackageID, p.PackageName, u.Username }).ToDictionary(p => p.PackageID);
        var rows = items.Select(i => new VirtualMachineMetaItem
        {
            ItemID = i.ItemID,
            ItemName = i.ItemName ?? "",
            PackageId = i.PackageID ?? 0,
            PackageName = owners.GetValueOrDefault(i.PackageID ?? 0)?.PackageName ?? "",
            Username = owners.GetValueOrDefault(i.PackageID ?? 0)?.Username ?? "",
        });
        if (!string.IsNullOrEmpty(filterValue))
        {
            var value = filterValue.Replace("%", "").Replace("*", "");
            rows = filterColumn switch
            {
                "Username" => rows.Where(r => r.Username.Contains(value, StringComparison.OrdinalIgnoreCase)),
                "PackageName" => rows.Where(r => r.PackageName.Contains(value, StringComparison.OrdinalIgnoreCase)),
                _ => rows.Where(r => r.ItemName.Contains(value, StringComparison.OrdinalIgnoreCase)),
            };
        }
        var descending = sortColumn?.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) == true;
        Func<VirtualMachineMetaItem, string> key = (sortColumn ?? "").Split(' ')[0] switch
        {
            "Username" => r => r.Username,
            "PackageName" => r => r.PackageName,
            _ => r => r.ItemName,
        };
        var sorted = (descending ? rows.OrderByDescending(key, StringComparer.OrdinalIgnoreCase) : rows.OrderBy(key, StringComparer.OrdinalIgnoreCase)).ToList();
        return new VirtualMachineMetaItemsPaged
        {
            Count = sorted.Count,
            Items = sorted.Skip(Math.Max(0, startRow)).Take(maximumRows <= 0 ? int.MaxValue : maximumRows).ToArray(),
        };
    }

    public VirtualMachineMetaItem[] GetVirtualMachinesBySpaceId(int serviceId) =>
        GetVirtualMachines(serviceId, "", "", "", 0, int.MaxValue, false).Items;

    /// <summary>The machine as recorded (no host call), so that a page lists it even when the host is away.</summary>
    public VirtualMachine GetVirtualMachineItem(int itemId)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, false, out var item);
        if (check < 0)
            return null!;
        var p = SpaceItems.Properties(_db, itemId);
        var vm = SpaceItemsFill(new VirtualMachine(), item);
        vm.VirtualMachineId = p.GetValueOrDefault(VmIdProperty) ?? "";
        vm.Hostname = p.GetValueOrDefault(nameof(VirtualMachine.Hostname)) ?? item.ItemName ?? "";
        vm.OperatingSystemTemplate = p.GetValueOrDefault(nameof(VirtualMachine.OperatingSystemTemplate)) ?? "";
        vm.CpuCores = Int(p, nameof(VirtualMachine.CpuCores));
        vm.RamSize = Int(p, nameof(VirtualMachine.RamSize));
        vm.HddSize = Int(p, nameof(VirtualMachine.HddSize));
        vm.Generation = Int(p, nameof(VirtualMachine.Generation));
        vm.DvdDriveInstalled = p.GetValueOrDefault(nameof(VirtualMachine.DvdDriveInstalled)) == "True";
        vm.BootFromCD = p.GetValueOrDefault(nameof(VirtualMachine.BootFromCD)) == "True";
        vm.NumLockEnabled = p.GetValueOrDefault(nameof(VirtualMachine.NumLockEnabled)) == "True";
        return vm;
    }

    private static VirtualMachine SpaceItemsFill(VirtualMachine vm, ServiceItemsEntity item)
    {
        vm.Id = item.ItemID;
        vm.TypeId = item.ItemTypeID ?? 0;
        vm.PackageId = item.PackageID ?? 0;
        vm.ServiceId = item.ServiceID ?? 0;
        vm.Name = item.ItemName ?? "";
        vm.GroupName = ResourceGroups.VirtualPrivateServers;
        vm.CreatedDate = item.CreatedDate ?? default;
        return vm;
    }

    /// <summary>The host's view of the machine (state, uptime, usage) over the record.</summary>
    public VirtualMachine GetVirtualMachineGeneralDetails(int itemId)
    {
        var (item, vmId) = DemandMachine(itemId);
        var vm = Proxy(item.ServiceID ?? 0).GetVirtualMachine(vmId) ?? new VirtualMachine();
        return SpaceItemsFill(vm, item);
    }

    public VirtualMachine GetVirtualMachineConfigurationDetails(int itemId) => GetVirtualMachineItem(itemId);

    public byte[] GetVirtualMachineThumbnail(int itemId, ThumbnailSize size)
    {
        var (item, vmId) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetVirtualMachineThumbnailImage(vmId, size);
    }

    public List<ConcreteJob> GetVirtualMachineJobs(int itemId)
    {
        var (item, vmId) = DemandMachine(itemId);
        return (Proxy(item.ServiceID ?? 0).GetVirtualMachineJobs(vmId) ?? []).ToList();
    }

    public IntResult CreateDefaultVirtualMachine(int packageId, string server, string hostname, string osTemplate, string password, string summaryLetterEmail) =>
        CreateVirtualMachine(packageId, server, hostname, osTemplate, password, summaryLetterEmail, 1, 1024, 20, 0, 0, 0,
            false, false, true, 0, false, [], 0, false, [], true, new VirtualMachine(), [], null!);

    /// <summary>
    /// Checks the name, the template and the plan's VPS quotas (machines, cores, RAM and disk of the space in total),
    /// makes the machine's system disk from the OS template, has the host make the machine on it with its network
    /// adapters and records it as the space's item; then gives it the wizard's addresses, the password (to the host only)
    /// and sends the summary letter.
    /// </summary>
    public IntResult CreateVirtualMachine(int packageId, string server, string hostname, string osTemplateFile, string password,
        string summaryLetterEmail, int cpuCores, int ramMB, int hddGB, int hddIOPSmin, int hddIOPSmax, int snapshots,
        bool dvdInstalled, bool bootFromCD, bool numLock, int externalAddressesNumber, bool randomExternalAddresses,
        int[] externalAddresses, int privateAddressesNumber, bool randomPrivateAddresses, string[] privateAddresses,
        bool skipAddManagementNetwork, VirtualMachine otherSettings, string[] availabilitySets, string scvmmTemplateId)
    {
        hostname = (hostname ?? "").Trim().Trim('.');
        if (hostname.Length == 0 || hostname.StartsWith('.'))
            return Fail<IntResult>(ErrorHostNameMissing);
        if (string.IsNullOrWhiteSpace(osTemplateFile) && string.IsNullOrWhiteSpace(scvmmTemplateId))
            return Fail<IntResult>(ErrorTemplateMissing);
        var check = Os.CheckPackage(_db, _security, packageId, true);
        if (check < 0)
            return Fail<IntResult>(check.ToString(CultureInfo.InvariantCulture));
        var serviceId = VpsServiceId(_db, packageId);
        if (serviceId == 0)
            return Fail<IntResult>(ErrorNoVpsService);

        var typeId = VmTypeId;
        var machines = SpaceItemsOf(packageId, typeId);
        var totals = machines.Select(m => SpaceItems.Properties(_db, m.ItemID)).ToList();
        var over = OverQuota(packageId, QuotaServersNumber, machines.Count, 1, ErrorServersQuota)
            ?? OverQuota(packageId, QuotaCpuNumber, totals.Sum(p => Int(p, nameof(VirtualMachine.CpuCores))), cpuCores, ErrorCpuQuota)
            ?? OverQuota(packageId, QuotaRam, totals.Sum(p => Int(p, nameof(VirtualMachine.RamSize))), ramMB, ErrorRamQuota)
            ?? OverQuota(packageId, QuotaHdd, totals.Sum(p => Int(p, nameof(VirtualMachine.HddSize))), hddGB, ErrorHddQuota);
        if (over != null)
            return Fail<IntResult>(over);
        var snapshotsQuota = _packages.GetPackageQuota(packageId, QuotaSnapshotsNumber);
        if (snapshotsQuota != null && snapshotsQuota.QuotaAllocatedValue != -1 && snapshots > snapshotsQuota.QuotaAllocatedValue)
            return Fail<IntResult>(ErrorSnapshotsQuota);
        var external = randomExternalAddresses ? externalAddressesNumber > 0 : (externalAddresses ?? []).Length > 0;
        var @private = NetworkEnabled(packageId, "VPS2016.PrivateNetworkEnabled")
            && (randomPrivateAddresses ? privateAddressesNumber > 0 : (privateAddresses ?? []).Length > 0);
        if (@private && OverQuota(packageId, QuotaPrivateAddresses, 0,
                randomPrivateAddresses ? privateAddressesNumber : privateAddresses.Length, ErrorAddressesMissing) is { } overPrivate)
            return Fail<IntResult>(overPrivate);
        var settings = Os.ServiceSettings(_db, serviceId);
        var policy = VpsPolicy(packageId);
        var template = OsTemplate(policy, osTemplateFile ?? "");
        if (string.IsNullOrWhiteSpace(scvmmTemplateId) && string.IsNullOrEmpty(settings.GetValueOrDefault("RootFolder")))
            return Fail<IntResult>(ErrorRootFolderMissing);

        var vm = otherSettings ?? new VirtualMachine();
        vm.Name = hostname;
        vm.Hostname = hostname;
        vm.PackageId = packageId;
        vm.ServiceId = serviceId;
        vm.OperatingSystemTemplate = osTemplateFile;
        vm.ScvmmTemplateId = scvmmTemplateId;
        vm.CpuCores = cpuCores;
        vm.RamSize = ramMB;
        vm.HddSize = hddGB;
        vm.IOPSmin = hddIOPSmin;
        vm.IOPSmax = hddIOPSmax;
        vm.DvdDriveInstalled = dvdInstalled;
        vm.BootFromCD = bootFromCD;
        vm.NumLockEnabled = numLock;
        vm.AvailabilitySets = availabilitySets ?? [];

        VirtualMachine created;
        try
        {
            var proxy = Proxy(serviceId);
            if (string.IsNullOrWhiteSpace(scvmmTemplateId))
                vm.VirtualHardDrivePath = MakeSystemDisk(proxy, server ?? "", settings, hostname, template, policy, hddGB);
            vm.Adapters = NetworkAdapters(proxy, server ?? "", packageId, settings, external, skipAddManagementNetwork);
            created = proxy.CreateVirtualMachine(server ?? "", vm) ?? vm;
        }
        catch (Exception ex)
        {
            return Fail<IntResult>(ErrorProvider, ex);
        }
        var itemId = SpaceItems.Add(_db, packageId, serviceId, typeId, hostname, new Dictionary<string, string?>
        {
            [VmIdProperty] = created.VirtualMachineId,
            [nameof(VirtualMachine.Hostname)] = hostname,
            [nameof(VirtualMachine.OperatingSystemTemplate)] = osTemplateFile,
            [nameof(VirtualMachine.CpuCores)] = Text(cpuCores),
            [nameof(VirtualMachine.RamSize)] = Text(ramMB),
            [nameof(VirtualMachine.HddSize)] = Text(hddGB),
            [nameof(VirtualMachine.Generation)] = Text(vm.Generation),
            [nameof(VirtualMachine.DvdDriveInstalled)] = dvdInstalled.ToString(),
            [nameof(VirtualMachine.BootFromCD)] = bootFromCD.ToString(),
            [nameof(VirtualMachine.NumLockEnabled)] = numLock.ToString(),
            [QuotaSnapshotsNumber] = Text(snapshots),
            ["Server"] = string.IsNullOrEmpty(server) ? null : server,
        });
        var provisioned = ProvisionMachine(itemId, template, password, summaryLetterEmail, external, randomExternalAddresses,
            externalAddressesNumber, externalAddresses!, @private, randomPrivateAddresses, privateAddressesNumber, privateAddresses!);
        var result = new IntResult { IsSuccess = provisioned.IsSuccess, Value = itemId };
        result.ErrorCodes.AddRange(provisioned.ErrorCodes);
        return result;
    }

    /// <summary>The space's machines with its nested spaces', as the plan's quotas count them.</summary>
    private List<ServiceItemsEntity> SpaceItemsOf(int packageId, int typeId)
    {
        var ids = PackageController.NestedPackageIds(_db, packageId);
        return _db.ServiceItems.Where(i => i.PackageID != null && ids.Contains(i.PackageID.Value) && i.ItemTypeID == typeId).ToList();
    }

    /// <summary>
    /// Starts, stops, pauses or resets the machine where the space's plan allows that kind of change (its
    /// StartShutdownAllowed, PauseResumeAllowed, RebootAllowed and ResetAlowed quotas; one the plan lacks allows it).
    /// </summary>
    public ResultObject ChangeVirtualMachineState(int itemId, VirtualMachineRequestedState state)
    {
        var item = _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId);
        if (item?.PackageID != null && !_security.IsAdministrator)
        {
            var quotaName = state switch
            {
                VirtualMachineRequestedState.Start or VirtualMachineRequestedState.TurnOff or VirtualMachineRequestedState.ShutDown => "VPS2016.StartShutdownAllowed",
                VirtualMachineRequestedState.Pause or VirtualMachineRequestedState.Resume or VirtualMachineRequestedState.Save => "VPS2016.PauseResumeAllowed",
                VirtualMachineRequestedState.Reboot => "VPS2016.RebootAllowed",
                _ => "VPS2016.ResetAlowed",
            };
            var quota = _packages.GetPackageQuota(item.PackageID.Value, quotaName);
            if (quota != null && quota.QuotaAllocatedValue == 0)
                return Fail<ResultObject>(ErrorStateNotAllowed);
        }
        return OnMachine(itemId, (proxy, vmId) => proxy.ChangeVirtualMachineState(vmId, state));
    }

    public ResultObject UpdateVirtualMachineHostName(int itemId, string hostname, bool updateNetBIOS)
    {
        hostname = (hostname ?? "").Trim();
        if (hostname.Length == 0)
            return Fail<ResultObject>(ErrorHostNameMissing);
        var result = OnMachine(itemId, (proxy, vmId) => updateNetBIOS ? proxy.RenameVirtualMachine(vmId, hostname) : null);
        if (!result.IsSuccess)
            return result;
        var item = _db.ServiceItems.First(i => i.ItemID == itemId);
        item.ItemName = hostname;
        _db.SaveChanges();
        SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?> { [nameof(VirtualMachine.Hostname)] = hostname });
        return result;
    }

    /// <summary>Deletes the machine on the host (exporting it first when asked) and then its record.</summary>
    public ResultObject DeleteVirtualMachine(int itemId, bool saveFiles, bool exportVps, string exportPath)
    {
        var result = OnMachine(itemId, (proxy, vmId) =>
        {
            if (exportVps && !string.IsNullOrWhiteSpace(exportPath))
                proxy.ExportVirtualMachine(vmId, exportPath);
            return saveFiles ? proxy.DeleteVirtualMachine(vmId) : proxy.DeleteVirtualMachineEx(vmId);
        });
        if (result.IsSuccess)
            SpaceItems.Remove(_db, itemId);
        return result;
    }

    public string[] GetServers(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? [] : Proxy(serviceId).GetServers() ?? [];
    }

    public string GetVmServer(int packageId, string vmId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? "" : Proxy(serviceId).GetVmServer(vmId) ?? "";
    }

    public int GetMaximumCpuCoresNumber(int packageId, string server)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? 0 : Proxy(serviceId).GetProcessorCoresNumber(server ?? "");
    }

    public List<KeyValue> GetServiceSettingsByPackageId(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? [] : GetServiceSettingsByServiceId(serviceId);
    }

    /// <summary>The service's settings without the secrets a customer's page has no use for.</summary>
    public List<KeyValue> GetServiceSettingsByServiceId(int serviceId) =>
        Os.ServiceSettings(_db, serviceId)
            .Where(s => !s.Key.Contains("password", StringComparison.OrdinalIgnoreCase))
            .Select(s => new KeyValue { Key = s.Key, Value = s.Value }).ToList();

    public bool IsVirtualNetworkEnabled(int packageId)
    {
        var quota = _packages.GetPackageQuota(packageId, "VPS2016.NumberOfVirtualNetworks");
        return quota != null && quota.QuotaAllocatedValue != 0;
    }

    public bool IsScVmmEnabled(int packageId)
    {
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId != 0 && _db.Services.Where(s => s.ServiceID == serviceId)
            .Join(_db.Providers, s => s.ProviderID, p => p.ProviderID, (s, p) => p.ProviderName ?? "")
            .AsEnumerable().Any(n => n.Contains("SCVMM", StringComparison.OrdinalIgnoreCase));
    }

    #endregion

    #region Snapshots

    public VirtualMachineSnapshot[] GetVirtualMachineSnapshots(int itemId)
    {
        var (item, vmId) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetVirtualMachineSnapshots(vmId) ?? [];
    }

    public VirtualMachineSnapshot GetSnapshot(int itemId, string snaphostId)
    {
        var (item, vmId) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetSnapshot(vmId, snaphostId);
    }

    /// <summary>Takes a snapshot unless the machine already holds as many as it was given (its template's Snapshots).</summary>
    public ResultObject CreateSnapshot(int itemId)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var p = SpaceItems.Properties(_db, itemId);
        if (p.ContainsKey(QuotaSnapshotsNumber))
        {
            var allowed = Int(p, QuotaSnapshotsNumber);
            var held = Proxy(item.ServiceID ?? 0).GetVirtualMachineSnapshots(p.GetValueOrDefault(VmIdProperty) ?? "")?.Length ?? 0;
            if (held >= allowed)
                return Fail<ResultObject>(ErrorSnapshotsQuota);
        }
        return OnMachine(itemId, (proxy, vmId) => proxy.CreateSnapshot(vmId));
    }

    public ResultObject ApplySnapshot(int itemId, string snapshotId) =>
        OnMachine(itemId, (proxy, vmId) => proxy.ApplySnapshot(vmId, snapshotId));

    public ResultObject RenameSnapshot(int itemId, string snapshotId, string newName) =>
        string.IsNullOrWhiteSpace(newName)
            ? Fail<ResultObject>("VPS_SNAPSHOT_NAME_MISSING")
            : OnMachine(itemId, (proxy, vmId) => proxy.RenameSnapshot(vmId, snapshotId, newName.Trim()));

    public ResultObject DeleteSnapshot(int itemId, string snapshotId) =>
        OnMachine(itemId, (proxy, vmId) => proxy.DeleteSnapshot(vmId, snapshotId));

    public ResultObject DeleteSnapshotSubtree(int itemId, string snapshotId) =>
        OnMachine(itemId, (proxy, vmId) => proxy.DeleteSnapshotSubtree(vmId, snapshotId));

    public byte[] GetSnapshotThumbnail(int itemId, string snapshotId, ThumbnailSize size)
    {
        var (item, vmId) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetSnapshotThumbnailImage(vmId, snapshotId, size);
    }

    #endregion

    #region VM templates

    private static VmTemplate ToTemplate(VmTemplatesEntity t) => new()
    {
        Id = t.Id,
        Name = t.Name,
        ScvmmTemplaetId = t.ScvmmTemplaetId!,
        FileTemplateName = t.FileTemplateName!,
        OperatingSystemTemplate = t.FileTemplateName!,
        HostingAddonId = t.HostingAddonId,
        ServiceId = t.ServiceId,
        Parameters = t.VmTemplateValues.Select(v => new VmTemplateParameter
        {
            Key = (VmTemplateParameterKey)v.KeyId,
            Value = v.Value!,
            AllowUserControl = v.AllowUserControl ?? false,
        }).ToList(),
    };

    private IQueryable<VmTemplatesEntity> Templates => _db.VmTemplates.Include(t => t.VmTemplateValues);

    private void DemandAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("VM templates are kept by an administrator.");
    }

    public VmTemplate[] GetVmTemplates() => Templates.OrderBy(t => t.Name).AsEnumerable().Select(ToTemplate).ToArray();

    /// <summary>The templates of the space's VPS service that are open to all its spaces or to one of its add-ons.</summary>
    public VmTemplate[] GetVmTemplatesByPackageId(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        var addons = _db.PackageAddons.Where(a => a.PackageID == packageId).Select(a => a.PlanID).ToList();
        return Templates.Where(t => t.ServiceId == serviceId && (t.HostingAddonId == null || addons.Contains(t.HostingAddonId.Value)))
            .OrderBy(t => t.Name).AsEnumerable().Select(ToTemplate).ToArray();
    }

    public bool AnyVmTemplate() => _db.VmTemplates.Any();

    public VmTemplate GetVmTemplateById(int id)
    {
        var t = Templates.FirstOrDefault(t => t.Id == id);
        return t == null ? null! : ToTemplate(t);
    }

    /// <summary>Adds the template (Id 0) or replaces the stored one's fields and values; gives its id.</summary>
    public int SetVmTemplate(VmTemplate template)
    {
        DemandAdministrator();
        ArgumentNullException.ThrowIfNull(template);
        if (string.IsNullOrWhiteSpace(template.Name))
            throw new ArgumentException("A VM template needs a name.", nameof(template));
        var row = template.Id == 0 ? null : Templates.FirstOrDefault(t => t.Id == template.Id);
        if (row == null)
        {
            row = new VmTemplatesEntity();
            _db.VmTemplates.Add(row);
        }
        row.Name = template.Name.Trim();
        row.FileTemplateName = string.IsNullOrEmpty(template.FileTemplateName) ? template.OperatingSystemTemplate : template.FileTemplateName;
        row.ScvmmTemplaetId = template.ScvmmTemplaetId;
        row.HostingAddonId = template.HostingAddonId;
        row.ServiceId = template.ServiceId;
        row.VmTemplateValues.Clear();
        foreach (var p in template.Parameters.GroupBy(p => p.Key).Select(g => g.Last()))
            row.VmTemplateValues.Add(new VmTemplateValuesEntity { KeyId = (int)p.Key, Value = p.Value, AllowUserControl = p.AllowUserControl });
        _db.SaveChanges();
        return row.Id;
    }

    public void DeleteVmTemplate(int id)
    {
        DemandAdministrator();
        _db.VmTemplateValues.RemoveRange(_db.VmTemplateValues.Where(v => v.TemplateId == id));
        _db.VmTemplates.RemoveRange(_db.VmTemplates.Where(t => t.Id == id));
        _db.SaveChanges();
    }

    #endregion
}
