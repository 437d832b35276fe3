using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;
using TalleRex.Providers.Base.Virtualization.Replication;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;
using Web = TalleRex.EnterpriseServer.Code.WebServers.WebServerController;
using SystemSettingsService = TalleRex.EnterpriseServer.Code.System.ISystemController;

namespace TalleRex.EnterpriseServer.Code.Virtualization;

/// <summary>
/// The rest of the VPS service: reconfiguration, import and reinstall, DVD, addresses (a machine's external addresses
/// are the space's PackageIPAddresses rows given its item, its private ones PrivateIPAddresses rows), virtual networks
/// (VirtualNetworks rows handed to spaces), replication and the host-level pages of the VPS service.
/// </summary>
public partial class VirtualizationServerController : IVirtualizationServerController
{
    public const string ErrorAddressesMissing = "VPS_ADD_IP_ADDRESSES_NOT_AVAILABLE";
    public const string ErrorPrivateNetworkMissing = "VPS_PRIVATE_NETWORK_NOT_CONFIGURED";
    public const string ErrorReplicaServerMissing = "VPS_REPLICA_SERVER_NOT_CONFIGURED";
    public const string ErrorPasswordMissing = "VPS_PASSWORD_MISSING";
    public const string ErrorJobNotFound = "VPS_JOB_NOT_FOUND";
    public const int ErrorCodeJobNotFound = -1;
    /// <summary>The host refused or failed a reinstall.</summary>
    public const int ErrorCodeReinstallFailed = -3901;
    public const int ErrorCodeReinstallNotAllowed = -3902;

    private const string SettingPrivateNetworkFormat = "PrivateNetworkFormat";
    private const string SettingPrivateSubnetMask = "PrivateSubnetMask";
    private const string SettingPrivateIPAddress = "PrivateIPAddress";
    private const string SettingPrivateGateway = "PrivateDefaultGateway";
    private const string SettingExportPath = "ExportedVpsPath";
    private const string SettingReplicaServerId = "ReplicaServerId";

    private readonly IServerController? _servers;
    private readonly SystemSettingsService? _system;
    private readonly IUserController? _users;

    /// <summary>The container's constructor: the host-level members list services and mail letters through these.</summary>
    [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
    public VirtualizationServerController(EnterpriseServerContext db, SecurityContext security, IPackageController packages,
        IServerController servers, SystemSettingsService system, IUserController users) : this(db, security, packages)
    {
        _servers = servers;
        _system = system;
        _users = users;
    }

    #region Shared

    private void DemandAdmin()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages the VPS services.");
    }

    private static ResultObject Ok() => new() { IsSuccess = true };

    /// <summary>Runs a host call that gives no result; its failure comes back as the provider error.</summary>
    private static ResultObject Try(Action work)
    {
        try
        {
            work();
            return Ok();
        }
        catch (Exception ex)
        {
            return Fail<ResultObject>(ErrorProvider, ex);
        }
    }

    private Dictionary<string, string> SpaceSettings(int packageId)
    {
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? new(StringComparer.OrdinalIgnoreCase) : Os.ServiceSettings(_db, serviceId);
    }

    /// <summary>Every service of the VPS groups, for an administrator's host pages.</summary>
    private List<ServiceInfo> VpsServices()
    {
        var servers = _servers ?? throw new InvalidOperationException("The servers service is not available.");
        return VpsGroups.SelectMany(g => servers.GetServicesByGroupName(g) ?? []).GroupBy(s => s.ServiceId).Select(g => g.First()).ToList();
    }

    #endregion

    #region Machines

    /// <summary>Records a machine that already runs on the host as the space's item, with the changes its owner may make.</summary>
    public IntResult ImportVirtualMachine(int packageId, int serviceId, string vmId, string osTemplateFile, string adminPassword,
        bool startShutdownAllowed, bool pauseResumeAllowed, bool rebootAllowed, bool resetAllowed, bool reinstallAllowed,
        string externalNicMacAddress, int[] externalAddresses, string managementNicMacAddress, int managementAddress)
    {
        if (!_security.IsAdministrator)
            return Fail<IntResult>(Os.ErrorAccessDenied.ToString(CultureInfo.InvariantCulture));
        var check = Os.CheckPackage(_db, _security, packageId, true);
        if (check < 0)
            return Fail<IntResult>(check.ToString(CultureInfo.InvariantCulture));
        if (string.IsNullOrWhiteSpace(vmId))
            return Fail<IntResult>("VPS_IMPORT_VM_ID_MISSING");
        VirtualMachine vm;
        try
        {
            vm = Proxy(serviceId).GetVirtualMachineEx(vmId, VMInfoMode.Full);
        }
        catch (Exception ex)
        {
            return Fail<IntResult>(ErrorProvider, ex);
        }
        if (vm == null)
            return Fail<IntResult>("VPS_IMPORT_VM_NOT_FOUND");
        // The guest takes the administrator password from the host's key-value exchange, as ChangeAdministratorPassword hands it.
        try
        {
            if (!string.IsNullOrEmpty(adminPassword))
                Proxy(serviceId).ModifyKVPItems(vmId, [new KvpExchangeDataItem { Name = "AdministratorPassword", Data = adminPassword }]);
        }
        catch (Exception ex)
        {
            return Fail<IntResult>(ErrorProvider, ex);
        }
        var name = string.IsNullOrEmpty(vm.Name) ? vmId : vm.Name;
        var itemId = SpaceItems.Add(_db, packageId, serviceId, VmTypeId, name, new Dictionary<string, string?>
        {
            [VmIdProperty] = vmId,
            [nameof(VirtualMachine.Hostname)] = string.IsNullOrEmpty(vm.Hostname) ? name : vm.Hostname,
            [nameof(VirtualMachine.OperatingSystemTemplate)] = osTemplateFile,
            [nameof(VirtualMachine.CpuCores)] = Text(vm.CpuCores),
            [nameof(VirtualMachine.RamSize)] = Text((int)vm.RamSize),
            [nameof(VirtualMachine.HddSize)] = Text(vm.HddSize),
            [nameof(VirtualMachine.Generation)] = Text(vm.Generation),
            [nameof(VirtualMachine.DvdDriveInstalled)] = vm.DvdDriveInstalled.ToString(),
            [nameof(VirtualMachine.BootFromCD)] = vm.BootFromCD.ToString(),
            [nameof(VirtualMachine.NumLockEnabled)] = vm.NumLockEnabled.ToString(),
            ["StartShutdownAllowed"] = startShutdownAllowed.ToString(),
            ["PauseResumeAllowed"] = pauseResumeAllowed.ToString(),
            ["RebootAllowed"] = rebootAllowed.ToString(),
            ["ResetAllowed"] = resetAllowed.ToString(),
            ["ReinstallAllowed"] = reinstallAllowed.ToString(),
            ["ExternalNicMacAddress"] = string.IsNullOrEmpty(externalNicMacAddress) ? null : externalNicMacAddress,
            ["ManagementNicMacAddress"] = string.IsNullOrEmpty(managementNicMacAddress) ? null : managementNicMacAddress,
        });
        var addressIds = (externalAddresses ?? []).Concat(managementAddress > 0 ? [managementAddress] : []).ToList();
        var rows = _db.PackageIPAddresses.Where(a => a.PackageID == packageId && a.ItemID == null && addressIds.Contains(a.AddressID)).ToList();
        foreach (var row in rows)
        {
            row.ItemID = itemId;
            row.IsPrimary = externalAddresses?.FirstOrDefault() == row.AddressID;
        }
        _db.SaveChanges();
        return new IntResult { IsSuccess = true, Value = itemId };
    }

    /// <summary>
    /// Changes the machine's hardware within the plan's quotas (the space's totals without this machine's own share); a
    /// larger disk grows the machine's disk and its volume, a smaller one is refused.
    /// </summary>
    public ResultObject UpdateVirtualMachineConfiguration(int itemId, int cpuCores, int ramMB, int hddGB, int hddIOPSmin, int hddIOPSmax,
        int snapshots, bool dvdInstalled, bool bootFromCD, bool numLock, VirtualMachine otherSettings)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var packageId = item.PackageID ?? 0;
        var others = SpaceItemsOf(packageId, VmTypeId).Where(m => m.ItemID != itemId).Select(m => SpaceItems.Properties(_db, m.ItemID)).ToList();
        var over = OverQuota(packageId, QuotaCpuNumber, others.Sum(p => Int(p, nameof(VirtualMachine.CpuCores))), cpuCores, ErrorCpuQuota)
            ?? OverQuota(packageId, QuotaRam, others.Sum(p => Int(p, nameof(VirtualMachine.RamSize))), ramMB, ErrorRamQuota)
            ?? OverQuota(packageId, QuotaHdd, others.Sum(p => Int(p, nameof(VirtualMachine.HddSize))), hddGB, ErrorHddQuota);
        if (over != null)
            return Fail<ResultObject>(over);
        var snapshotsQuota = _packages.GetPackageQuota(packageId, QuotaSnapshotsNumber);
        if (snapshotsQuota != null && snapshotsQuota.QuotaAllocatedValue != -1 && snapshots > snapshotsQuota.QuotaAllocatedValue)
            return Fail<ResultObject>(ErrorSnapshotsQuota);
        var resized = ResizeMachineDisk(itemId, item.ServiceID ?? 0, packageId, hddGB);
        if (!resized.IsSuccess)
            return resized;

        var vm = otherSettings ?? new VirtualMachine();
        vm.VirtualMachineId = SpaceItems.Properties(_db, itemId).GetValueOrDefault(VmIdProperty) ?? "";
        vm.Name = item.ItemName ?? "";
        vm.CpuCores = cpuCores;
        vm.RamSize = ramMB;
        vm.HddSize = hddGB;
        vm.IOPSmin = hddIOPSmin;
        vm.IOPSmax = hddIOPSmax;
        vm.DvdDriveInstalled = dvdInstalled;
        vm.BootFromCD = bootFromCD;
        vm.NumLockEnabled = numLock;
        var result = Try(() => Proxy(item.ServiceID ?? 0).UpdateVirtualMachine(vm));
        if (!result.IsSuccess)
            return result;
        SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?>
        {
            [nameof(VirtualMachine.CpuCores)] = Text(cpuCores),
            [nameof(VirtualMachine.RamSize)] = Text(ramMB),
            [nameof(VirtualMachine.HddSize)] = Text(hddGB),
            [nameof(VirtualMachine.DvdDriveInstalled)] = dvdInstalled.ToString(),
            [nameof(VirtualMachine.BootFromCD)] = bootFromCD.ToString(),
            [nameof(VirtualMachine.NumLockEnabled)] = numLock.ToString(),
            [QuotaSnapshotsNumber] = Text(snapshots),
        });
        return result;
    }

    public PerformanceMetric[] GetPerformanceMetrics(int itemId, string vmId, PerformanceMetricCounter counter)
    {
        var (item, recorded) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetPerformanceMetrics(string.IsNullOrEmpty(recorded) ? vmId : recorded, counter) ?? [];
    }

    public VirtualMachine[] GetVirtualMachinesByServiceId(int serviceId)
    {
        DemandAdmin();
        return Proxy(serviceId).GetVirtualMachines() ?? [];
    }

    public VirtualMachine GetVirtualMachineWithServerAndClusterName(int itemId, string dispatchedServerName, string dispatchedClusterName)
    {
        var (item, vmId) = DemandMachine(itemId);
        var vm = Proxy(item.ServiceID ?? 0).GetVirtualMachineWithServerAndClusterName(vmId, dispatchedServerName, dispatchedClusterName);
        return vm == null ? null! : SpaceItemsFill(vm, item);
    }

    public VirtualMachineNetworkAdapter[] GetVirtualMachineNetworkingDetails(int itemId)
    {
        var (item, vmId) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetVirtualMachineEx(vmId, VMInfoMode.WithAdapters)?.Adapters ?? [];
    }

    public VirtualMachine GetVirtualMachineExtendedInfo(int serviceId, string vmId)
    {
        DemandAdmin();
        return Proxy(serviceId).GetVirtualMachineEx(vmId, VMInfoMode.Full);
    }

    /// <summary>
    /// Stops the host's job on whichever VPS service runs it (an administrator's services, else the caller's machines'
    /// services); gives the host's answer code, or <see cref="ErrorCodeJobNotFound"/>.
    /// </summary>
    public int CancelVirtualMachineJob(string jobId)
    {
        IEnumerable<int> serviceIds = _security.IsAdministrator
            ? VpsServices().Select(s => s.ServiceId)
            : _db.ServiceItems.Where(i => i.ItemTypeID == VmTypeId && i.PackageID != null).ToList()
                .Where(i => Os.CheckPackage(_db, _security, i.PackageID!.Value, true) == 0).Select(i => i.ServiceID ?? 0).Distinct();
        foreach (var serviceId in serviceIds)
        {
            var proxy = Proxy(serviceId);
            ConcreteJob? job;
            try
            {
                job = proxy.GetJob(jobId);
            }
            catch
            {
                continue;
            }
            if (job != null)
                return (int)proxy.ChangeJobState(jobId, ConcreteJobRequestedState.Terminate);
        }
        return ErrorCodeJobNotFound;
    }

    public void UpdateMacAddress(int itemId, string adapter, string mac)
    {
        var (item, vmId) = DemandMachine(itemId, true);
        Proxy(item.ServiceID ?? 0).UpdateMacAddress(vmId, adapter, mac);
    }

    /// <summary>The guest takes the new password from the host's key-value exchange; it is not kept here.</summary>
    public ResultObject ChangeAdministratorPassword(int itemId, string password)
    {
        if (string.IsNullOrEmpty(password))
            return Fail<ResultObject>(ErrorPasswordMissing);
        return OnMachine(itemId, (proxy, vmId) =>
            proxy.ModifyKVPItems(vmId, [new KvpExchangeDataItem { Name = "AdministratorPassword", Data = password }]));
    }

    /// <summary>
    /// Deletes the machine on the host (exporting it or keeping its disk when asked) and makes it again from its
    /// recorded template and hardware; the item keeps its id and gets the new host id. 0 or a negative code.
    /// </summary>
    public int ReinstallVirtualMachine(int itemId, string adminPassword, bool preserveVirtualDiskFiles, bool saveVirtualDisk, bool exportVps, string exportPath)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return check;
        var p = SpaceItems.Properties(_db, itemId);
        if (p.GetValueOrDefault("ReinstallAllowed") == "False" && !_security.IsAdministrator)
            return ErrorCodeReinstallNotAllowed;
        var vmId = p.GetValueOrDefault(VmIdProperty) ?? "";
        var proxy = Proxy(item.ServiceID ?? 0);
        try
        {
            if (exportVps && !string.IsNullOrWhiteSpace(exportPath))
                proxy.ExportVirtualMachine(vmId, exportPath);
            if (preserveVirtualDiskFiles || saveVirtualDisk)
                proxy.DeleteVirtualMachine(vmId);
            else
                proxy.DeleteVirtualMachineEx(vmId);
            var created = proxy.CreateVirtualMachine(p.GetValueOrDefault("Server") ?? "", new VirtualMachine
            {
                Name = item.ItemName ?? "",
                Hostname = p.GetValueOrDefault(nameof(VirtualMachine.Hostname)) ?? item.ItemName ?? "",
                PackageId = item.PackageID ?? 0,
                ServiceId = item.ServiceID ?? 0,
                OperatingSystemTemplate = p.GetValueOrDefault(nameof(VirtualMachine.OperatingSystemTemplate)) ?? "",
                CpuCores = Int(p, nameof(VirtualMachine.CpuCores)),
                RamSize = Int(p, nameof(VirtualMachine.RamSize)),
                HddSize = Int(p, nameof(VirtualMachine.HddSize)),
                Generation = Int(p, nameof(VirtualMachine.Generation)),
                DvdDriveInstalled = p.GetValueOrDefault(nameof(VirtualMachine.DvdDriveInstalled)) == "True",
                BootFromCD = p.GetValueOrDefault(nameof(VirtualMachine.BootFromCD)) == "True",
                NumLockEnabled = p.GetValueOrDefault(nameof(VirtualMachine.NumLockEnabled)) == "True",
            });
            if (created != null && !string.IsNullOrEmpty(created.VirtualMachineId))
                SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?> { [VmIdProperty] = created.VirtualMachineId });
            if (!string.IsNullOrEmpty(adminPassword) && created != null)
                proxy.ModifyKVPItems(created.VirtualMachineId, [new KvpExchangeDataItem { Name = "AdministratorPassword", Data = adminPassword }]);
        }
        catch (Exception)
        {
            return ErrorCodeReinstallFailed;
        }
        return 0;
    }

    public string GetDefaultExportPath(int itemId)
    {
        var (item, _) = DemandMachine(itemId);
        var path = Os.ServiceSettings(_db, item.ServiceID ?? 0).GetValueOrDefault(SettingExportPath) ?? "";
        return string.IsNullOrEmpty(path) ? "" : $"{path.TrimEnd('\\', '/')}\\{item.ItemName}";
    }

    /// <summary>The machine's [Name] values that its letters fill: hostname, hardware, addresses, owner; null when there is no machine.</summary>
    private Dictionary<string, string?>? VirtualMachineValues(int itemId)
    {
        var vm = GetVirtualMachineItem(itemId);
        if (vm == null)
            return null;
        var owner = (from p in _db.Packages
                     join u in _db.Users on p.UserID equals u.UserID
                     where p.PackageID == vm.PackageId
                     select new { p.PackageName, u.Username, u.FirstName, u.LastName, u.Email }).FirstOrDefault();
        var external = ExternalAddresses(itemId);
        return new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase)
        {
            ["Hostname"] = vm.Hostname,
            ["Name"] = vm.Name,
            ["OperatingSystemTemplate"] = vm.OperatingSystemTemplate,
            ["CpuCores"] = Text(vm.CpuCores),
            ["RamSize"] = vm.RamSize.ToString(CultureInfo.InvariantCulture),
            ["HddSize"] = Text(vm.HddSize),
            ["ExternalIP"] = external.FirstOrDefault(a => a.IsPrimary)?.IPAddress ?? external.FirstOrDefault()?.IPAddress ?? "",
            ["PrivateIP"] = _db.PrivateIPAddresses.Where(a => a.ItemID == itemId).OrderByDescending(a => a.IsPrimary).Select(a => a.IPAddress).FirstOrDefault() ?? "",
            ["PackageName"] = owner?.PackageName ?? "",
            ["Username"] = owner?.Username ?? "",
            ["FirstName"] = owner?.FirstName ?? "",
            ["LastName"] = owner?.LastName ?? "",
            ["Email"] = owner?.Email ?? "",
        };
    }

    /// <summary>Fills a letter template's [Name] tokens with the machine's record: hostname, hardware, addresses, owner.</summary>
    public string EvaluateVirtualMachineTemplate(int itemId, string template)
    {
        if (string.IsNullOrEmpty(template))
            return template ?? "";
        var values = VirtualMachineValues(itemId);
        if (values == null)
            return template;
        var text = template;
        foreach (var (key, value) in values)
            text = text.Replace($"[{key}]", value ?? "", StringComparison.OrdinalIgnoreCase);
        return text;
    }

    /// <summary>The summary that the letter sends: the machine, its hardware and addresses (the password is not kept, so not shown).</summary>
    public string GetVirtualMachineSummaryText(int itemId) => EvaluateVirtualMachineTemplate(itemId,
        "Virtual machine: [Hostname]\r\nOperating system: [OperatingSystemTemplate]\r\nCPU cores: [CpuCores]\r\nRAM, MB: [RamSize]\r\n" +
        "Disk, GB: [HddSize]\r\nExternal IP: [ExternalIP]\r\nPrivate IP: [PrivateIP]\r\nSpace: [PackageName] ([Username])\r\n");

    public ResultObject SendVirtualMachineSummaryLetter(int itemId, string to, string bcc)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, false, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        if (string.IsNullOrWhiteSpace(to))
            return Fail<ResultObject>("VPS_SUMMARY_LETTER_NO_RECIPIENT");
        var system = _system ?? throw new InvalidOperationException("The mail service is not available.");
        var recipients = string.IsNullOrWhiteSpace(bcc) ? to : $"{to};{bcc}";
        var body = GetVirtualMachineSummaryText(itemId);
        var sent = Users.MailTemplateLetters.Send(_db, system, Users.MailTemplateLetters.ItemOwner(_db, itemId), "VpsSummaryLetter", recipients,
            VirtualMachineValues(itemId), $"Virtual machine {item.ItemName}", body, false);
        return sent < 0 ? Fail<ResultObject>(sent.ToString(CultureInfo.InvariantCulture)) : Ok();
    }

    #endregion

    #region Templates, library and DVD

    private static LibraryItem ToLibraryItem(VmTemplatesEntity t) => new()
    {
        Id = t.Id.ToString(CultureInfo.InvariantCulture),
        Name = t.Name ?? "",
        Path = t.FileTemplateName ?? "",
        Description = t.Name ?? "",
    };

    /// <summary>The OS templates of the space's service: the file templates its VM templates name.</summary>
    public LibraryItem[] GetOperatingSystemTemplates(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? [] : OsTemplatesOf(serviceId, _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.UserID).First());
    }

    public LibraryItem[] GetOperatingSystemTemplatesByServiceId(int serviceId)
    {
        DemandAdmin();
        return OsTemplatesOf(serviceId, _security.UserId);
    }

    /// <summary>The OS templates of the user's VPS policy (the administrator's, inherited), then the file templates the service's VM templates name.</summary>
    private LibraryItem[] OsTemplatesOf(int serviceId, int userId) =>
        new ConfigFile(_users?.GetUserSettings(userId, UserSettings.VPS_POLICY)[UserSettings.VPS_POLICY_OS_TEMPLATES]).LibraryItems
            .Concat(_db.VmTemplates.Where(t => t.ServiceId == serviceId && t.FileTemplateName != null && t.FileTemplateName != "")
                .OrderBy(t => t.Name).AsEnumerable().Select(ToLibraryItem))
            .GroupBy(t => t.Path).Select(g => g.First()).ToArray();

    /// <summary>The disk size (GB) that the service's VM templates of that OS file give.</summary>
    public IntResult GetOperatingSystemTemplateDiskSize(int packageId, string server, string osTemplateFile)
    {
        var check = Os.CheckPackage(_db, _security, packageId, false);
        if (check < 0)
            return Fail<IntResult>(check.ToString(CultureInfo.InvariantCulture));
        var serviceId = VpsServiceId(_db, packageId);
        var size = Templates.Where(t => t.ServiceId == serviceId && t.FileTemplateName == osTemplateFile).AsEnumerable()
            .SelectMany(t => t.VmTemplateValues).Where(v => v.KeyId == (int)VmTemplateParameterKey.HddSize)
            .Select(v => int.TryParse(v.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0).DefaultIfEmpty(0).Max();
        return size > 0 ? new IntResult { IsSuccess = true, Value = size } : Fail<IntResult>("VPS_OS_TEMPLATE_SIZE_UNKNOWN");
    }

    public ScvmmVmTemplate[] GetScVmmTemplates(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? [] : Proxy(serviceId).GetScvmmTemplates() ?? [];
    }

    public ScvmmVmTemplate[] GetScVmmTemplatesByServiceId(int serviceId)
    {
        DemandAdmin();
        return Proxy(serviceId).GetScvmmTemplates() ?? [];
    }

    /// <summary>
    /// The host's ISO library; a Hyper-V host has none, and its images are then the DVD library of the space owner's VPS
    /// policy (the administrator's, inherited), inserted by their paths.
    /// </summary>
    public LibraryItem[] GetLibraryDisks(int itemId)
    {
        var (item, _) = DemandMachine(itemId);
        var images = Proxy(item.ServiceID ?? 0).GetLibraryIsoImages() ?? [];
        if (images.Length > 0 || _users == null)
            return images;
        var owner = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).First();
        return new ConfigFile(_users.GetUserSettings(owner, UserSettings.VPS_POLICY)[UserSettings.VPS_POLICY_DVD_LIBRARY]).LibraryItems;
    }

    public LibraryItem[] GetLibraryDisksForPolicyEditor(int serviceId)
    {
        DemandAdmin();
        return Proxy(serviceId).GetLibraryIsoImages() ?? [];
    }

    /// <summary>The disk in the machine's drive, named from the library where it is one of its images.</summary>
    public LibraryItem GetInsertedDvdDisk(int itemId)
    {
        var (item, vmId) = DemandMachine(itemId);
        var proxy = Proxy(item.ServiceID ?? 0);
        var path = proxy.GetInsertedDvd(vmId, item.ItemName ?? "");
        if (string.IsNullOrEmpty(path))
            return null!;
        return (proxy.GetLibraryIsoImages() ?? []).FirstOrDefault(l => string.Equals(l.Path, path, StringComparison.OrdinalIgnoreCase))
            ?? new LibraryItem { Path = path, Name = global::System.IO.Path.GetFileName(path) };
    }

    public ResultObject InsertDvdDisk(int itemId, string isoPath)
    {
        if (string.IsNullOrWhiteSpace(isoPath))
            return Fail<ResultObject>("VPS_DVD_PATH_MISSING");
        var name = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault() ?? "";
        return OnMachine(itemId, (proxy, vmId) => proxy.InsertDvd(vmId, name, isoPath));
    }

    public ResultObject EjectDvdDisk(int itemId)
    {
        var name = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault() ?? "";
        return OnMachine(itemId, (proxy, vmId) => proxy.EjectDvd(vmId, name));
    }

    public ServiceInfo[] GetServicesWithExtendedDvdSupport() =>
        VpsServices().Where(s =>
        {
            try
            {
                return Proxy(s.ServiceId).IsExtendedDvdOperationsSupported();
            }
            catch
            {
                return false;
            }
        }).ToArray();

    public List<ServiceInfo> GetAllVPSServices() => VpsServices();

    public ServiceInfo[] GetStorageSupportedServices()
    {
        var servers = _servers ?? throw new InvalidOperationException("The servers service is not available.");
        return (servers.GetServicesByGroupName("StorageSpaceServices") ?? []).ToArray();
    }

    public VirtualSwitch[] GetExternalSwitches(int serviceId, string computerName)
    {
        DemandAdmin();
        return Proxy(serviceId).GetExternalSwitches(computerName ?? "") ?? [];
    }

    public PortProfile[] GetPortProfiles(int serviceId)
    {
        DemandAdmin();
        return Proxy(serviceId).GetPortProfiles() ?? [];
    }

    public string[] GetAvailabilitySets(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var serviceId = VpsServiceId(_db, packageId);
        return serviceId == 0 ? [] : Proxy(serviceId).GetAvailabilitySets() ?? [];
    }

    public bool ConnectToScmmServer(int serviceId, string server)
    {
        DemandAdmin();
        try
        {
            return Proxy(serviceId).ConnectToScvmmServer(server ?? "");
        }
        catch
        {
            return false;
        }
    }

    #endregion

    #region External and private addresses

    private List<NetworkAdapterIPAddress> ExternalAddresses(int itemId) =>
        (from pa in _db.PackageIPAddresses
         join a in _db.IPAddresses on pa.AddressID equals a.AddressID
         where pa.ItemID == itemId
         orderby a.ExternalIP
         select new NetworkAdapterIPAddress
         {
             AddressId = pa.PackageAddressID,
             IPAddress = a.ExternalIP,
             NATAddress = a.InternalIP ?? "",
             IsPrimary = pa.IsPrimary,
             SubnetMask = a.SubnetMask ?? "",
             DefaultGateway = a.DefaultGateway ?? "",
         }).ToList();

    /// <summary>The space's external addresses (taken or free) with the mask and gateway of their pool.</summary>
    public NetworkAdapterDetails GetExternalNetworkDetails(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        var addresses = (from pa in _db.PackageIPAddresses
                         join a in _db.IPAddresses on pa.AddressID equals a.AddressID
                         where pa.PackageID == packageId
                         orderby a.ExternalIP
                         select new NetworkAdapterIPAddress
                         {
                             AddressId = pa.PackageAddressID,
                             IPAddress = a.ExternalIP,
                             NATAddress = a.InternalIP ?? "",
                             IsPrimary = pa.IsPrimary,
                             SubnetMask = a.SubnetMask ?? "",
                             DefaultGateway = a.DefaultGateway ?? "",
                         }).ToArray();
        return new NetworkAdapterDetails { IPAddresses = addresses, SubnetMask = addresses.FirstOrDefault()?.SubnetMask ?? "" };
    }

    public NetworkAdapterDetails GetExternalNetworkAdapterDetails(int itemId)
    {
        DemandMachine(itemId);
        var addresses = ExternalAddresses(itemId).ToArray();
        return new NetworkAdapterDetails { IPAddresses = addresses, SubnetMask = addresses.FirstOrDefault()?.SubnetMask ?? "" };
    }

    /// <summary>Gives the machine free addresses of its space: those chosen (PackageAddressID) or the first free ones.</summary>
    public ResultObject AddVirtualMachineExternalIPAddresses(int itemId, bool selectRandom, int addressesNumber, int[] addressId)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var free = _db.PackageIPAddresses.Where(a => a.PackageID == item.PackageID && a.ItemID == null).OrderBy(a => a.PackageAddressID).ToList();
        var chosen = selectRandom
            ? free.Take(Math.Max(0, addressesNumber)).ToList()
            : free.Where(a => (addressId ?? []).Contains(a.PackageAddressID)).ToList();
        if (chosen.Count == 0 || (selectRandom && chosen.Count < addressesNumber))
            return Fail<ResultObject>(ErrorAddressesMissing);
        var hasPrimary = _db.PackageIPAddresses.Any(a => a.ItemID == itemId && a.IsPrimary);
        foreach (var row in chosen)
        {
            row.ItemID = itemId;
            row.IsPrimary = !hasPrimary;
            hasPrimary = true;
        }
        _db.SaveChanges();
        return Ok();
    }

    public ResultObject SetVirtualMachinePrimaryExternalIPAddress(int itemId, int addressId)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out _);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var rows = _db.PackageIPAddresses.Where(a => a.ItemID == itemId).ToList();
        if (rows.All(r => r.PackageAddressID != addressId))
            return Fail<ResultObject>(ErrorAddressesMissing);
        rows.ForEach(r => r.IsPrimary = r.PackageAddressID == addressId);
        _db.SaveChanges();
        return Ok();
    }

    /// <summary>Gives the addresses back to the space; the first left becomes primary when the primary went.</summary>
    public ResultObject DeleteVirtualMachineExternalIPAddresses(int itemId, int[] addressId)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out _);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var ids = addressId ?? [];
        var rows = _db.PackageIPAddresses.Where(a => a.ItemID == itemId).OrderBy(a => a.PackageAddressID).ToList();
        foreach (var row in rows.Where(r => ids.Contains(r.PackageAddressID)))
        {
            row.ItemID = null;
            row.IsPrimary = false;
        }
        var left = rows.Where(r => !ids.Contains(r.PackageAddressID)).ToList();
        if (left.Count > 0 && !left.Any(r => r.IsPrimary))
            left[0].IsPrimary = true;
        _db.SaveChanges();
        return Ok();
    }

    /// <summary>The private network of the space's service: its format (address/prefix), mask and gateway settings.</summary>
    public NetworkAdapterDetails GetPrivateNetworkDetails(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        return PrivateNetwork(SpaceSettings(packageId), []);
    }

    private static NetworkAdapterDetails PrivateNetwork(Dictionary<string, string> settings, NetworkAdapterIPAddress[] addresses) => new()
    {
        NetworkFormat = PrivateNetworkFormat(settings),
        SubnetMask = settings.GetValueOrDefault(SettingPrivateSubnetMask) ?? "",
        IsDHCP = false,
        IPAddresses = addresses,
    };

    public NetworkAdapterDetails GetPrivateNetworkAdapterDetails(int itemId)
    {
        var (item, _) = DemandMachine(itemId);
        var settings = Os.ServiceSettings(_db, item.ServiceID ?? 0);
        var addresses = _db.PrivateIPAddresses.Where(a => a.ItemID == itemId).OrderBy(a => a.PrivateAddressID).AsEnumerable()
            .Select(a => new NetworkAdapterIPAddress
            {
                AddressId = a.PrivateAddressID,
                IPAddress = a.IPAddress,
                IsPrimary = a.IsPrimary,
                SubnetMask = settings.GetValueOrDefault(SettingPrivateSubnetMask) ?? "",
                DefaultGateway = settings.GetValueOrDefault(SettingPrivateGateway) ?? "",
            }).ToArray();
        return PrivateNetwork(settings, addresses);
    }

    /// <summary>
    /// Gives the machine private addresses: those named (inside the service's private network and not taken in the
    /// space) or, for <paramref name="selectRandom"/>, the lowest free ones of the network after its gateway.
    /// </summary>
    public ResultObject AddVirtualMachinePrivateIPAddresses(int itemId, bool selectRandom, int addressesNumber, string[] addresses)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var settings = Os.ServiceSettings(_db, item.ServiceID ?? 0);
        if (!TryParseNetwork(PrivateNetworkFormat(settings), out var first, out var last))
            return Fail<ResultObject>(ErrorPrivateNetworkMissing);
        var spaceItems = _db.ServiceItems.Where(i => i.PackageID == item.PackageID).Select(i => i.ItemID).ToList();
        var taken = _db.PrivateIPAddresses.Where(a => spaceItems.Contains(a.ItemID)).Select(a => a.IPAddress).ToHashSet();
        var gateway = settings.GetValueOrDefault(SettingPrivateGateway) ?? "";
        List<string> chosen;
        if (selectRandom)
        {
            chosen = [];
            for (var n = first + 1; n < last && chosen.Count < addressesNumber; n++)
            {
                var ip = ToAddress(n);
                if (!taken.Contains(ip) && ip != gateway)
                    chosen.Add(ip);
            }
            if (chosen.Count < addressesNumber)
                return Fail<ResultObject>(ErrorAddressesMissing);
        }
        else
        {
            chosen = (addresses ?? []).Select(a => a.Trim()).Where(a => a.Length > 0).Distinct().ToList();
            if (chosen.Count == 0 || chosen.Any(a => !IPAddress.TryParse(a, out var ip) || ToNumber(ip) <= first || ToNumber(ip) >= last || taken.Contains(a)))
                return Fail<ResultObject>(ErrorAddressesMissing);
        }
        var hasPrimary = _db.PrivateIPAddresses.Any(a => a.ItemID == itemId && a.IsPrimary);
        foreach (var ip in chosen)
        {
            _db.PrivateIPAddresses.Add(new PrivateIPAddressesEntity { ItemID = itemId, IPAddress = ip, IsPrimary = !hasPrimary });
            hasPrimary = true;
        }
        _db.SaveChanges();
        return Ok();
    }

    /// <summary>The service's private network (address/prefix): its format, or where that is empty ("Custom" on the
    /// settings page) its private address and subnet mask.</summary>
    private static string PrivateNetworkFormat(Dictionary<string, string> settings) =>
        settings.GetValueOrDefault(SettingPrivateNetworkFormat) is { Length: > 0 } format ? format
            : $"{settings.GetValueOrDefault(SettingPrivateIPAddress)}/{settings.GetValueOrDefault(SettingPrivateSubnetMask)}".Trim('/');

    private static bool TryParseNetwork(string? format, out long first, out long last)
    {
        first = last = 0;
        var parts = (format ?? "").Split('/');
        if (parts.Length != 2 || !IPAddress.TryParse(parts[0], out var ip) || ip.AddressFamily != global::System.Net.Sockets.AddressFamily.InterNetwork
            || !(int.TryParse(parts[1], out var prefix) || IPAddress.TryParse(parts[1], out var mask)
                && (prefix = global::System.Numerics.BitOperations.PopCount((uint)ToNumber(mask))) > 0) || prefix is < 8 or > 30)
            return false;
        var size = 1L << (32 - prefix);
        first = ToNumber(ip) & ~(size - 1);
        last = first + size - 1;
        return true;
    }

    private static long ToNumber(IPAddress ip)
    {
        var b = ip.GetAddressBytes();
        return b.Length != 4 ? -1 : ((long)b[0] << 24) | ((long)b[1] << 16) | ((long)b[2] << 8) | b[3];
    }

    private static string ToAddress(long n) => $"{(n >> 24) & 255}.{(n >> 16) & 255}.{(n >> 8) & 255}.{n & 255}";

    public ResultObject SetVirtualMachinePrimaryPrivateIPAddress(int itemId, int addressId)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out _);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var rows = _db.PrivateIPAddresses.Where(a => a.ItemID == itemId).ToList();
        if (rows.All(r => r.PrivateAddressID != addressId))
            return Fail<ResultObject>(ErrorAddressesMissing);
        rows.ForEach(r => r.IsPrimary = r.PrivateAddressID == addressId);
        _db.SaveChanges();
        return Ok();
    }

    public ResultObject DeleteVirtualMachinePrivateIPAddresses(int itemId, int[] addressId)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out _);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var ids = addressId ?? [];
        var rows = _db.PrivateIPAddresses.Where(a => a.ItemID == itemId).OrderBy(a => a.PrivateAddressID).ToList();
        _db.PrivateIPAddresses.RemoveRange(rows.Where(r => ids.Contains(r.PrivateAddressID)));
        var left = rows.Where(r => !ids.Contains(r.PrivateAddressID)).ToList();
        if (left.Count > 0 && !left.Any(r => r.IsPrimary))
            left[0].IsPrimary = true;
        _db.SaveChanges();
        return Ok();
    }

    public List<PrivateIPAddress> GetPackagePrivateIPAddresses(int packageId) =>
        GetPackagePrivateIPAddressesPaged(packageId, "", "", "", 0, int.MaxValue).Items.ToList();

    /// <summary>The private addresses of the space's machines; filter on IPAddress or ItemName, sort on either.</summary>
    public PrivateIPAddressesPaged GetPackagePrivateIPAddressesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        Os.DemandPackage(_db, _security, packageId);
        var rows = (from a in _db.PrivateIPAddresses
                    join i in _db.ServiceItems on a.ItemID equals i.ItemID
                    where i.PackageID == packageId
                    select new PrivateIPAddress { IPAddress = a.IPAddress, ItemId = i.ItemID, ItemName = i.ItemName ?? "", IsPrimary = a.IsPrimary })
            .AsEnumerable();
        if (!string.IsNullOrEmpty(filterValue))
        {
            var value = filterValue.Replace("%", "").Replace("*", "");
            rows = filterColumn == "ItemName"
                ? rows.Where(r => r.ItemName.Contains(value, StringComparison.OrdinalIgnoreCase))
                : rows.Where(r => r.IPAddress.Contains(value, StringComparison.OrdinalIgnoreCase));
        }
        var descending = sortColumn?.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) == true;
        Func<PrivateIPAddress, string> key = (sortColumn ?? "").Split(' ')[0] == "ItemName" ? r => r.ItemName : r => r.IPAddress;
        var sorted = (descending ? rows.OrderByDescending(key, StringComparer.OrdinalIgnoreCase) : rows.OrderBy(key, StringComparer.OrdinalIgnoreCase)).ToList();
        return new PrivateIPAddressesPaged
        {
            Count = sorted.Count,
            Items = sorted.Skip(Math.Max(0, startRow)).Take(maximumRows <= 0 ? int.MaxValue : maximumRows).ToArray(),
        };
    }

    #endregion

    #region Permissions and audit log

    /// <summary>
    /// The permission model carries no fields (no user, no rights), so no per-user VPS permissions are kept: a caller
    /// that reaches the space gets its (empty) list.
    /// </summary>
    public List<VirtualMachinePermission> GetSpaceUserPermissions(int packageId)
    {
        Os.DemandPackage(_db, _security, packageId);
        return [];
    }

    public int UpdateSpaceUserPermissions(int packageId, VirtualMachinePermission[] permissions) =>
        Os.CheckPackage(_db, _security, packageId, true);

    public List<VirtualMachinePermission> GetVirtualMachinePermissions(int itemId)
    {
        DemandMachine(itemId);
        return [];
    }

    public int UpdateVirtualMachineUserPermissions(int itemId, VirtualMachinePermission[] permissions) =>
        Web.CheckItem(_db, _security, itemId, VmTypeId, true, out _);

    public List<LogRecord> GetSpaceAuditLog(int packageId, DateTime startPeriod, DateTime endPeriod, int severity, string sortColumn, int startRow, int maximumRows)
    {
        Os.DemandPackage(_db, _security, packageId);
        return AuditLog(_db.AuditLog.Where(r => r.PackageId == packageId), startPeriod, endPeriod, severity, sortColumn, startRow, maximumRows);
    }

    public List<LogRecord> GetVirtualMachineAuditLog(int itemId, DateTime startPeriod, DateTime endPeriod, int severity, string sortColumn, int startRow, int maximumRows)
    {
        DemandMachine(itemId);
        return AuditLog(_db.AuditLog.Where(r => r.ItemId == itemId), startPeriod, endPeriod, severity, sortColumn, startRow, maximumRows);
    }

    /// <summary>The records in the period (a severity of -1 or less: any), newest first unless sorted otherwise.</summary>
    private static List<LogRecord> AuditLog(IQueryable<AuditLogEntity> query, DateTime start, DateTime end, int severity, string sortColumn,
        int startRow, int maximumRows)
    {
        var rows = query.AsEnumerable()
            .Where(r => r.StartDate.UtcDateTime >= start.ToUniversalTime() && r.StartDate.UtcDateTime <= end.ToUniversalTime())
            .Where(r => severity < 0 || r.SeverityId == severity);
        var column = (sortColumn ?? "").Split(' ')[0];
        var descending = string.IsNullOrEmpty(column) || sortColumn!.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
        Func<AuditLogEntity, IComparable> key = column switch
        {
            "TaskName" => r => r.TaskName,
            "SourceName" => r => r.SourceName,
            "ItemName" => r => r.ItemName ?? "",
            "Username" => r => r.Username ?? "",
            "SeverityID" or "SeverityId" => r => r.SeverityId,
            _ => r => r.StartDate,
        };
        return (descending ? rows.OrderByDescending(key) : rows.OrderBy(key))
            .Skip(Math.Max(0, startRow)).Take(maximumRows <= 0 ? int.MaxValue : maximumRows)
            .Select(r => new LogRecord
            {
                Id = r.Id,
                SeverityId = r.SeverityId,
                StartDate = r.StartDate.UtcDateTime,
                FinishDate = r.FinishDate.UtcDateTime,
                SourceName = r.SourceName,
                TaskName = r.TaskName,
                ItemId = r.ItemId,
                ItemName = r.ItemName,
                UserId = r.UserId,
                Username = r.Username,
                FormattedExecutionLog = r.ExecutionLog == null ? null : Encoding.UTF8.GetString(r.ExecutionLog),
            }).ToList();
    }

    #endregion

    #region Replication

    public CertificateInfo[] GetCertificates(int serviceId, string remoteServer)
    {
        DemandAdmin();
        return Proxy(serviceId).GetCertificates(remoteServer) ?? [];
    }

    public ResultObject SetReplicaServer(int serviceId, string remoteServer, string thumbprint, string storagePath)
    {
        DemandAdmin();
        if (string.IsNullOrWhiteSpace(remoteServer))
            return Fail<ResultObject>(ErrorReplicaServerMissing);
        return Try(() => Proxy(serviceId).SetReplicaServer(remoteServer, thumbprint, storagePath));
    }

    public ResultObject UnsetReplicaServer(int serviceId, string remoteServer)
    {
        DemandAdmin();
        return Try(() => Proxy(serviceId).UnsetReplicaServer(remoteServer));
    }

    public ReplicationServerInfo GetReplicaServer(int serviceId, string remoteServer)
    {
        DemandAdmin();
        return Proxy(serviceId).GetReplicaServer(remoteServer);
    }

    public VmReplication GetReplication(int itemId)
    {
        var (item, vmId) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetReplication(vmId);
    }

    public ReplicationDetailInfo GetReplicationInfo(int itemId)
    {
        var (item, vmId) = DemandMachine(itemId);
        return Proxy(item.ServiceID ?? 0).GetReplicationInfo(vmId);
    }

    /// <summary>The host that takes the service's replicas: the ServerName of the service its ReplicaServerId setting names.</summary>
    private string ReplicaServer(int serviceId)
    {
        var id = Os.ServiceSettings(_db, serviceId).GetValueOrDefault(SettingReplicaServerId);
        return int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var replicaId) && replicaId > 0
            ? Os.ServiceSettings(_db, replicaId).GetValueOrDefault("ServerName") ?? ""
            : "";
    }

    /// <summary>Turns replication on (and starts the first copy) or changes it, to the service's replica host.</summary>
    public ResultObject SetVmReplication(int itemId, VmReplication replication)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var quota = _packages.GetPackageQuota(item.PackageID ?? 0, "VPS2016.ReplicationEnabled");
        if (quota != null && quota.QuotaAllocatedValue == 0)
            return Fail<ResultObject>("VPS_REPLICATION_NOT_ALLOWED");
        var replica = ReplicaServer(item.ServiceID ?? 0);
        if (replica.Length == 0)
            return Fail<ResultObject>(ErrorReplicaServerMissing);
        var vmId = SpaceItems.Properties(_db, itemId).GetValueOrDefault(VmIdProperty) ?? "";
        var proxy = Proxy(item.ServiceID ?? 0);
        return Try(() =>
        {
            if (proxy.GetReplication(vmId) == null)
            {
                proxy.EnableVmReplication(vmId, replica, replication);
                proxy.StartInitialReplication(vmId);
            }
            else
            {
                proxy.SetVmReplication(vmId, replica, replication);
            }
        });
    }

    private ResultObject OnReplication(int itemId, Action<VirtualizationServerProxy, string> change)
    {
        var check = Web.CheckItem(_db, _security, itemId, VmTypeId, true, out var item);
        if (check < 0)
            return Fail<ResultObject>(check.ToString(CultureInfo.InvariantCulture));
        var vmId = SpaceItems.Properties(_db, itemId).GetValueOrDefault(VmIdProperty) ?? "";
        return Try(() => change(Proxy(item.ServiceID ?? 0), vmId));
    }

    public ResultObject DisableVmReplication(int itemId) => OnReplication(itemId, (p, vmId) => p.DisableVmReplication(vmId));

    public ResultObject PauseReplication(int itemId) => OnReplication(itemId, (p, vmId) => p.PauseReplication(vmId));

    public ResultObject ResumeReplication(int itemId) => OnReplication(itemId, (p, vmId) => p.ResumeReplication(vmId));

    #endregion

    #region Virtual networks

    private static VirtualNetwork ToNetwork(VirtualNetworksEntity n) => new()
    {
        Id = n.Id,
        Ip = n.Ip ?? "",
        Comment = n.Comment ?? "",
        Vlan = n.Vlan ?? 0,
    };

    /// <summary>An administrator's networks (all, or a space's); anyone else's, the spaces' that they reach.</summary>
    private IQueryable<VirtualNetworksEntity> Networks(int? packageId)
    {
        if (packageId is > 0)
        {
            Os.DemandPackage(_db, _security, packageId.Value);
            return _db.VirtualNetworks.Where(n => n.PackageId == packageId);
        }
        DemandAdmin();
        return _db.VirtualNetworks;
    }

    public VirtualNetwork[] GetVirtualNetworks(int? packageId) =>
        Networks(packageId).OrderBy(n => n.Ip).AsEnumerable().Select(ToNetwork).ToArray();

    /// <summary>The networks with the user of the space each is handed to; filter on Ip, Comment or UserName.</summary>
    public VirtualNetworkExtended[] GetVirtualNetworksExtended(int? packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var rows = (from n in Networks(packageId)
                    join p in _db.Packages on n.PackageId equals p.PackageID into ps
                    from p in ps.DefaultIfEmpty()
                    join u in _db.Users on p.UserID equals u.UserID into us
                    from u in us.DefaultIfEmpty()
                    select new { n, UserName = u == null ? null : u.Username }).AsEnumerable()
            .Select(r => new VirtualNetworkExtended
            {
                Id = r.n.Id,
                Ip = r.n.Ip ?? "",
                Comment = r.n.Comment ?? "",
                Vlan = r.n.Vlan ?? 0,
                PackageId = r.n.PackageId,
                UserName = r.UserName ?? "",
                IsAddressEditable = _security.IsAdministrator,
            });
        if (!string.IsNullOrEmpty(filterValue))
        {
            var value = filterValue.Replace("%", "").Replace("*", "");
            rows = filterColumn switch
            {
                "Comment" => rows.Where(r => r.Comment.Contains(value, StringComparison.OrdinalIgnoreCase)),
                "UserName" => rows.Where(r => r.UserName.Contains(value, StringComparison.OrdinalIgnoreCase)),
                _ => rows.Where(r => r.Ip.Contains(value, StringComparison.OrdinalIgnoreCase)),
            };
        }
        var descending = sortColumn?.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) == true;
        Func<VirtualNetworkExtended, IComparable> key = (sortColumn ?? "").Split(' ')[0] switch
        {
            "Comment" => r => r.Comment,
            "UserName" => r => r.UserName,
            "Vlan" => r => r.Vlan,
            _ => r => r.Ip,
        };
        return (descending ? rows.OrderByDescending(key) : rows.OrderBy(key))
            .Skip(Math.Max(0, startRow)).Take(maximumRows <= 0 ? int.MaxValue : maximumRows).ToArray();
    }

    public VirtualNetwork GetVirtualNetwork(int id)
    {
        var row = _db.VirtualNetworks.FirstOrDefault(n => n.Id == id);
        if (row == null)
            return null!;
        if (!_security.IsAdministrator)
        {
            if (row.PackageId == null)
                throw new UnauthorizedAccessException("The network is not handed to a space of the signed-in user.");
            Os.DemandPackage(_db, _security, row.PackageId.Value);
        }
        var network = ToNetwork(row);
        network.IsAddressEditable = _security.IsAdministrator;
        return network;
    }

    /// <summary>Adds (Id 0) or changes a network; only an administrator sets its address and VLAN, a space's user its comment.</summary>
    public int CreateOrUpdateVirtualNetwork(VirtualNetwork network)
    {
        ArgumentNullException.ThrowIfNull(network);
        var row = network.Id == 0 ? null : _db.VirtualNetworks.FirstOrDefault(n => n.Id == network.Id);
        if (row == null)
        {
            DemandAdmin();
            row = new VirtualNetworksEntity();
            _db.VirtualNetworks.Add(row);
        }
        else if (!_security.IsAdministrator)
        {
            if (row.PackageId == null)
                throw new UnauthorizedAccessException("The network is not handed to a space of the signed-in user.");
            Os.DemandPackage(_db, _security, row.PackageId.Value);
            row.Comment = network.Comment;
            _db.SaveChanges();
            return row.Id;
        }
        if (string.IsNullOrWhiteSpace(network.Ip))
            throw new ArgumentException("A virtual network needs its address.", nameof(network));
        if (_db.VirtualNetworks.Any(n => n.Id != row.Id && n.Ip == network.Ip.Trim() && n.Vlan == network.Vlan))
            throw new InvalidOperationException($"The network {network.Ip} (VLAN {network.Vlan}) exists already.");
        row.Ip = network.Ip.Trim();
        row.Vlan = network.Vlan;
        row.Comment = network.Comment;
        _db.SaveChanges();
        return row.Id;
    }

    public void DeleteVirtualNetwork(int id)
    {
        DemandAdmin();
        _db.VirtualNetworks.RemoveRange(_db.VirtualNetworks.Where(n => n.Id == id));
        _db.SaveChanges();
    }

    /// <summary>Hands a free network to the space, within its plan's VPS2016.NumberOfVirtualNetworks quota.</summary>
    public void AllocateVirtualNetwork(int id, int packageId)
    {
        DemandAdmin();
        Os.DemandPackage(_db, _security, packageId);
        var row = _db.VirtualNetworks.FirstOrDefault(n => n.Id == id) ?? throw new InvalidOperationException($"Network {id} is not found.");
        if (row.PackageId != null && row.PackageId != packageId)
            throw new InvalidOperationException("The network is handed to another space.");
        var quota = _packages.GetPackageQuota(packageId, "VPS2016.NumberOfVirtualNetworks");
        var held = _db.VirtualNetworks.Count(n => n.PackageId == packageId && n.Id != id);
        if (quota != null && quota.QuotaAllocatedValue != -1 && held + 1 > quota.QuotaAllocatedValue)
            throw new InvalidOperationException("The space's plan allows no more virtual networks.");
        row.PackageId = packageId;
        _db.SaveChanges();
    }

    public void DeallocateVirtualNetwork(int id, int packageId)
    {
        DemandAdmin();
        var row = _db.VirtualNetworks.FirstOrDefault(n => n.Id == id && n.PackageId == packageId);
        if (row == null)
            return;
        row.PackageId = null;
        _db.SaveChanges();
    }

    /// <summary>The named subnets that each VPS service's host knows (a service that does not answer is left out).</summary>
    public ServiceVirtualNetworkSubnets[] GetAllVirtualNetworkSubnets()
    {
        DemandAdmin();
        var result = new List<ServiceVirtualNetworkSubnets>();
        foreach (var service in VpsServices())
        {
            VirtualNetworkSubnets[] subnets;
            try
            {
                subnets = Proxy(service.ServiceId).GetVirtualNetworkSubnets() ?? [];
            }
            catch
            {
                continue;
            }
            result.AddRange(subnets.Select(s => new ServiceVirtualNetworkSubnets
            {
                Name = s.Name,
                ServiceId = service.ServiceId,
                Subnets = (s.Subnets ?? []).ToList(),
            }));
        }
        return result.ToArray();
    }

    /// <summary>The host's subnets that no network row holds yet.</summary>
    public ServiceVirtualNetworkSubnets[] GetAvailableForImportVirtualNetworkSubnets()
    {
        var known = _db.VirtualNetworks.Select(n => new { n.Ip, n.Vlan }).AsEnumerable().Select(n => $"{n.Ip}|{n.Vlan ?? 0}").ToHashSet();
        return GetAllVirtualNetworkSubnets()
            .Select(s => new ServiceVirtualNetworkSubnets
            {
                Name = s.Name,
                ServiceId = s.ServiceId,
                Subnets = s.Subnets.Where(v => !known.Contains($"{v.Subnet}|{v.Vlan}")).ToList(),
            })
            .Where(s => s.Subnets.Count > 0).ToArray();
    }

    /// <summary>The spaces whose plan gives them that VPS service.</summary>
    private List<int> SpacesOfService(int serviceId) =>
        _db.Packages.Select(p => p.PackageID).ToList().Where(id => VpsServiceId(_db, id) == serviceId).ToList();

    public UserInfo[] GetUsersForImportNetwork(int serviceId)
    {
        DemandAdmin();
        var users = _users ?? throw new InvalidOperationException("The users service is not available.");
        var spaces = SpacesOfService(serviceId);
        var userIds = _db.Packages.Where(p => spaces.Contains(p.PackageID)).Select(p => p.UserID).Distinct().ToList();
        return userIds.Select(users.GetUserById).Where(u => u != null).OrderBy(u => u.Username).ToArray();
    }

    public PackageInfo[] GetPackagesForImportNetwork(int serviceId, int userId)
    {
        DemandAdmin();
        var spaces = SpacesOfService(serviceId);
        return _packages.GetPackages(userId).Where(p => spaces.Contains(p.PackageId)).ToArray();
    }

    /// <summary>Records the host's named network's subnets as networks handed to the space.</summary>
    public void ImportVirtualNetwork(int serviceId, string networkName, int userId, int packageId)
    {
        DemandAdmin();
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault();
        if (owner == null || owner != userId)
            throw new InvalidOperationException($"Space {packageId} is not a space of user {userId}.");
        var network = Proxy(serviceId).GetVirtualNetworkSubnetsByName(networkName)
            ?? throw new InvalidOperationException($"The host knows no network {networkName}.");
        foreach (var subnet in network.Subnets ?? [])
        {
            var row = _db.VirtualNetworks.FirstOrDefault(n => n.Ip == subnet.Subnet && n.Vlan == subnet.Vlan);
            if (row == null)
            {
                row = new VirtualNetworksEntity { Ip = subnet.Subnet, Vlan = subnet.Vlan, Comment = network.Name };
                _db.VirtualNetworks.Add(row);
            }
            row.PackageId = packageId;
        }
        _db.SaveChanges();
    }

    /// <summary>Whether the service's host offers named virtual networks (it answers with any).</summary>
    public bool IsVirtualNetworkEnabledByServiceId(int serviceId)
    {
        try
        {
            return (Proxy(serviceId).GetVirtualNetworkSubnets() ?? []).Length > 0;
        }
        catch
        {
            return false;
        }
    }

    #endregion
}
